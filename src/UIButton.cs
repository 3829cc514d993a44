using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : Button
{
    /// <summary>
    /// Drops any hover or selected look, e.g. after a drag has ended over the button.
    /// </summary>
    public void ForceReset()
    {
        OnPointerExit(new PointerEventData(EventSystem.current));
        OnDeselect(new BaseEventData(EventSystem.current));
    }
}
