using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A trade slot's drop target. A weapon dropped on it is marked as found here; the drag handler
/// then completes the drop through the weapon select popup.
/// </summary>
public class UIWeaponSelectDropHandler : MonoBehaviour, IDropHandler
{
    public UIWeaponSelectTradeItem _tradeItem;

    public void OnDrop(PointerEventData eventData)
    {
        UIWeaponSelectDragHandler dragHandler = eventData.pointerDrag.GetComponent<UIWeaponSelectDragHandler>();

        if (dragHandler == null || dragHandler._itemToDrag == null)
        {
            return;
        }

        dragHandler._itemToDrag._dropHandler = this;
        dragHandler._itemToDrag._foundDropTarget = true;
    }
}
