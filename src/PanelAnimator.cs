using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the panel animations. Subclasses play the show and hide animations and call
/// OnShowEndAnim and OnHideEndAnim when they finish.
/// </summary>
public class PanelAnimator : MonoBehaviour
{
    [SerializeField] protected UIManager.AnimationType animationType;
    [SerializeField] protected float delay;
    [SerializeField] protected float duration = 0.3f;

    public UnityEvent onShowEnd = new UnityEvent();
    public UnityEvent onHideEnd = new UnityEvent();

    public virtual void init() { }
    public virtual void hide() { }
    public virtual void gotoEnd() { }
    public virtual void gotoStart() { }

    protected void OnShowEndAnim()
    {
        onShowEnd.Invoke();
    }

    protected void OnHideEndAnim()
    {
        onHideEnd.Invoke();
    }
}
