using AnalyticsClient;
using GameState;
using UnityEngine;

/// <summary>
/// Base of every popup and screen that UIManager registers. A popup shows by activating its object
/// and hides by deactivating it: Show and Hide go through UIManager, which calls OnShow and OnHide,
/// so a popup that animates out overrides OnHide and stays active. Its opening and closing are
/// reported as menu interactions under its PopupType.
/// </summary>
public class UIPopup : MonoBehaviour
{
    public UIManager.PopupType PopupType { get; set; }

    /// <summary>
    /// Called once by UIManager, after PopupType is set and before the popup is first hidden.
    /// </summary>
    public virtual void Initialize()
    {
    }

    protected virtual void OnEnable()
    {
        GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.MenuOpened);
    }

    protected virtual void OnDisable()
    {
        GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.MenuClosed);
    }

    public virtual void Show()
    {
        UIManager._instance.Show(this);
    }

    public void Hide()
    {
        UIManager._instance.Hide(this);
    }

    public virtual void OnShow()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnHide()
    {
        gameObject.SetActive(false);
    }

    public virtual bool IsEnabled()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Called by UIManager in every LateUpdate for every registered popup, shown or not.
    /// </summary>
    public virtual void UIUpdate()
    {
    }
}
