/*
 * Slides a RectTransform's anchored position from a start point toward an end point along a curve,
 * forward on show and backward on hide. A lazy setup step caches the RectTransform, the curve and
 * the start-to-end offset. It is called from Start and from every public entry point, so any of
 * them can run first. gotoEnd and gotoStart jump straight to an end without animating. When the
 * time scale is zero, progress uses unscaled time so panels still move while the game is paused.
 */
using UnityEngine;

public class PanelAnimatorMovement : PanelAnimator
{
    [SerializeField] private Vector2 startPosition;
    [SerializeField] private Vector2 endPosition;
    [SerializeField] private bool hideOnCompleteStartAnim;
    [SerializeField] private bool hideOnCompleteEndAnim = true;
    
    public bool isShow = true;

    private Vector2 direction;
    private float progress;
    private float delayTimer;
    private RectTransform rectTransform;
    
    private bool needInit = true;

    private AnimationCurve animCurve;

    private void Start()
    {
        PanelInit();
    }

    /// <summary>
    /// Play show animation.
    /// </summary>
    public override void init()
    {
        PanelInit();
        isShow = true;
        enabled = true;
        progress = 0f;
        delayTimer = delay;
        gameObject.SetActive(true);
        rectTransform.anchoredPosition = startPosition;
        base.init();
    }

    /// <summary>
    /// Play hide animation.
    /// </summary>
    public override void hide()
    {
        delayTimer = 0f;
        isShow = false;
        enabled = true;
        base.hide();
    }

    private void PanelInit()
    {
        if (needInit)
        {
            rectTransform = GetComponent<RectTransform>();
            animCurve = UIManager.instance.getCurve(animationType);
            // The offset is cached once, so changing the start or end position after the first
            // setup does not change the path.
            direction = endPosition - startPosition;
            needInit = false;
        }
    }

    public override void gotoEnd()
    {
        PanelInit();
        rectTransform.anchoredPosition = endPosition;
        // Setting progress to the full duration lets a later hide slide back from the end
        // position.
        progress = duration;
        isShow = false;
        base.gotoEnd();
    }

    public override void gotoStart()
    {
        PanelInit();
        isShow = true;
        rectTransform.anchoredPosition = startPosition;
        base.gotoStart();
    }

    private void Update()
    {
        if (delayTimer > 0f)
        {
            delayTimer -= Time.deltaTime;
            return;
        }

        ///Update position
        if (isShow)
        {
            if (progress < duration)
            {
                // Only a time scale of exactly zero switches to unscaled time; slowed time still
                // uses scaled frame time.
                if (Time.timeScale == 0f)
                {
                    progress += Time.unscaledDeltaTime;
                }
                else
                {
                    progress += Time.deltaTime;
                }
            }
            else
            {
                if (hideOnCompleteStartAnim)
                    gameObject.SetActive(false);

                enabled = false;
                OnShowEndAnim();
            }
        }
        else
        {
            if (progress > 0f)
            {
                if (Time.timeScale == 0f)
                {
                    progress -= Time.unscaledDeltaTime;
                }
                else
                {
                    progress -= Time.deltaTime;
                }
            }
            else
            {
                if (hideOnCompleteEndAnim)
                    gameObject.SetActive(false);

                enabled = false;
                OnHideEndAnim();
            }
        }

        // With duration 2 and progress 0.5 the curve is read at 0.25, and the position becomes the
        // start plus that curve value times the offset.
        rectTransform.anchoredPosition = startPosition + direction * animCurve.Evaluate(progress / duration);
    }
}
