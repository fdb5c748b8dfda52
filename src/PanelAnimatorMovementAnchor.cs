/*
 * Moves the object's world position between two anchor transforms along a curve. It uses a
 * progress value from 0 to 1 that show raises and hide lowers, at a rate of one per duration
 * seconds. gotoStart and gotoEnd snap directly to an anchor.
 */
using UnityEngine;

class PanelAnimatorMovementAnchor : PanelAnimator
{
    [SerializeField] Transform startAnchor;
    [SerializeField] Transform endAnchor;

    public bool isShow;
    private AnimationCurve animCurve;
    /// <summary>
    /// Starting at 1 means a show with no earlier reset finishes at once at the end anchor.
    /// </summary>
    private float progress = 1;

    public void Start()
    {

        animCurve = UIManager.instance.getCurve(animationType);

    }


    public override void init()
    {
        isShow = true;
        enabled = true;
        gameObject.SetActive(true);
        base.init();

    }
    public override void hide()
    {
        isShow = false;
        enabled = true;
        gameObject.SetActive(true);
        base.hide();

    }
    public override void gotoEnd()
    {
        progress = 1;
        transform.position = endAnchor.position;
        base.gotoEnd();
    }

    public override void gotoStart()
    {
        progress = 0;
        transform.position = startAnchor.position;
        base.gotoStart();
    }

    private void Update()
    {

        ///Update position
        if (isShow)
        {
            if (progress < 1)
            {
                progress += Time.deltaTime / duration;
            }
            else
            {
                enabled = false;

                OnShowEndAnim();
            }
        }
        else
        {

            if (progress > 0)
            {
                progress -= Time.deltaTime / duration;
            }
            else
            {
                enabled = false;
                OnHideEndAnim();
            }
        }

        // Anchor positions are read every frame, so moving an anchor changes the path in the
        // middle of an animation.
        transform.position = Vector3.Lerp(startAnchor.position, endAnchor.position, animCurve.Evaluate(progress));

    }


}
