/*
 * Fades a UI Graphic's color between two serialized colors along a curve picked by the animation
 * type. The fade runs forward on show and backward on hide. init resets progress and starts from
 * the initial color after the configured delay, while hide reverses from the current progress with
 * no delay. On reaching either end, Update can deactivate the object, reports completion to the
 * base class and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAnimatorColor : PanelAnimator
{
    [HideInInspector][SerializeField] private Color initColor;
    [HideInInspector][SerializeField] private Color endColor;

    [SerializeField] private Graphic targetGraphic;
    [SerializeField] private bool hideOnCompleteStartAnim;
    [SerializeField] private bool hideOnCompleteEndAnim = true;

    private bool isFoward = true;
    private float progress;
    private float delayTimer;

    /// <summary>
    /// Guards the one-time lookup of the Graphic and the curve so that repeated shows reuse them.
    /// </summary>
    private bool needInit = true;

    private AnimationCurve animCurve;
    /// <summary>
    /// Play show animation.
    /// </summary>
    public override void init()
    {
        base.init();
        if (needInit)
        {
            if (targetGraphic == null)
                targetGraphic = GetComponent<Graphic>();

            animCurve = UIManager.instance.getCurve(animationType);
            needInit = false;
        }
        delayTimer = delay;
        progress = 0f;
        // Snapping to the initial color here means the frames spent waiting out the delay already
        // show the start color.
        targetGraphic.color = initColor;
        isFoward = true;
        gameObject.SetActive(true);
        enabled = true;
    }

    /// <summary>
    /// Play hide animation.
    /// </summary>
    public override void hide()
    {
        isFoward = false;
        gameObject.SetActive(true);
        enabled = true;
        // Progress is left unchanged, so a hide that interrupts a show fades back from the point
        // it had reached.
        delayTimer = 0f;
        base.hide();
    }

    private void Update()
    {
        if (delayTimer > 0f)
        {
            delayTimer -= Time.deltaTime;
            return;
        }

        if (isFoward)
        {
            progress += Time.deltaTime;
            if (progress >= duration)
            {
                if (hideOnCompleteStartAnim)
                    gameObject.SetActive(false);
                OnShowEndAnim();
                enabled = false;
            }
        }
        else
        {
            progress -= Time.deltaTime;
            if (progress <= 0f)
            {
                if (hideOnCompleteEndAnim)
                    gameObject.SetActive(false);

                OnHideEndAnim();
                enabled = false;
            }
        }

        if (targetGraphic == null)
        {
            Debug.Log(gameObject.name);
            return;
        }

        // This also runs on the finishing frame, so progress slightly past duration or below zero
        // reaches the curve. For example, with duration 0.5 and progress 0.25 the curve is read at
        // 0.5.
        targetGraphic.color = Color.Lerp(initColor, endColor, animCurve.Evaluate(progress / duration));
    }
}
