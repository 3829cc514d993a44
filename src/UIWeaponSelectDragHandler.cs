using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Carries a weapon to the trade slots. On a grid item it drags a copy of itself, which the slot it
/// is dropped on then keeps; on such a copy it drags the copy out of its slot again. A drag on the
/// grid that starts sideways turns the pages instead.
/// </summary>
public class UIWeaponSelectDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UIWeaponSelectGridItem _weaponSelectGridItem;
    /// <summary>
    /// The copy being dragged; a copy points at itself.
    /// </summary>
    [NonSerialized]
    public UIWeaponSelectDragHandler _itemToDrag;
    /// <summary>
    /// On a copy: the slot it sits in, or the one it has just been dropped on.
    /// </summary>
    [NonSerialized]
    public UIWeaponSelectDropHandler _dropHandler;
    [NonSerialized]
    public bool _foundDropTarget;

    private bool _scrolling;
    private bool _dragging;

    private static UIWeaponSelectPopup Popup
    {
        get { return UIManager._instance._weaponSelectPopup; }
    }

    /// <summary>
    /// Returns the copy to drag, or null when the weapon cannot join the trade. A copy picked up
    /// from a slot leaves it, so a drop that finds no slot sends the weapon back to the grid.
    /// </summary>
    public UIWeaponSelectDragHandler StartDrag()
    {
        UIWeaponSelectDropHandler slot = _dropHandler;

        if (slot == null)
        {
            if (!_weaponSelectGridItem.CanTrade())
            {
                return null;
            }

            _itemToDrag = Instantiate(this, Popup.transform);
            _itemToDrag._itemToDrag = _itemToDrag;
            _itemToDrag._weaponSelectGridItem = _weaponSelectGridItem;
        }

        _itemToDrag._dropHandler = null;
        _itemToDrag._foundDropTarget = false;

        Popup.OnDrag(this, slot);

        return _itemToDrag;
    }

    public void OnDragComplete()
    {
        UIWeaponSelectDragHandler item = _itemToDrag;

        Popup.OnDrop(this, item._dropHandler);

        // A copy that found no slot is kept nowhere.
        if (item._dropHandler == null)
        {
            Destroy(item.gameObject);
        }

        if (item != this)
        {
            _itemToDrag = null;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrolling = _dropHandler == null && Popup.OnBeginDrag(eventData);
        _dragging = !_scrolling && StartDrag() != null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_scrolling)
        {
            Popup.OnDrag(eventData);
        }
        else if (_dragging)
        {
            _itemToDrag.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_scrolling)
        {
            Popup.OnEndDrag(eventData);
        }
        else if (_dragging)
        {
            OnDragComplete();
        }

        _scrolling = false;
        _dragging = false;
    }
}
