/*
 * Holds the shared animation curves behind a static instance set in Awake. Its static helpers show
 * or hide one or many panel animators by calling their init or hide.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public enum AnimationType
    {
        Bounce, SlowDown, Linear
    }

    public static UIManager instance;
    
    [SerializeField]
    AnimationCurve bounceCurve;

    [SerializeField]
    AnimationCurve slowDownCurve;

    [SerializeField]

    AnimationCurve linearCurve;

    private void Awake()
    {
        // Animators read this instance when they first set up, so this object must have woken
        // before any of them does.
        instance = this;
    }

    /// <summary>
    /// Any type other than Bounce or SlowDown, including Linear, gets the linear curve.
    /// </summary>
    public AnimationCurve getCurve(AnimationType animType)
    {
        switch (animType)
        {
            case (AnimationType.Bounce):
                return bounceCurve;

            case (AnimationType.SlowDown):
                return slowDownCurve;

            default:
                return linearCurve;
        }

    }

    public static void ShowPanels(PanelAnimator panel)
    {
        panel.init();
    }

    public static void ShowPanels(PanelAnimator[] panels)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            ShowPanels(panels[i]);
        }
    }

    public static void HidePanels(PanelAnimator[] panels)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            HidePanels(panels[i]);
        }
    }


    public static void HidePanels(PanelAnimator panel)
    {
        panel.hide();
    }
}
