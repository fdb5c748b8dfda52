using UnityEngine;

/// <summary>
/// A screen made of animated panels; init shows them.
/// </summary>
public class MenuBase : MonoBehaviour
{
    [SerializeField] protected PanelAnimator[] animUI;

    public virtual void init()
    {
        gameObject.SetActive(true);
        UIManager.ShowPanels(animUI);
    }
}
