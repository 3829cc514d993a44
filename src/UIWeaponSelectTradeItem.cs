using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the three trade slots. It keeps the dragged copy of the weapon put into it; a click on
/// it takes the weapon out again.
/// </summary>
public class UIWeaponSelectTradeItem : MonoBehaviour
{
    public UIWeaponSelectDropHandler _dropHandler;
    public Button _button;
    public Transform _itemRoot;
    public Image _selectedEdge;
    public Image _unselectedEdge;
    public Image _background;

    [NonSerialized]
    public UIWeaponSelectDragHandler _draggedItem;

    private void Awake()
    {
        _dropHandler._tradeItem = this;
        _button.onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        UIManager._instance._weaponSelectPopup.OnTradeItemButtonClick(this);
    }

    /// <summary>
    /// A filled slot shows its selected edge and an empty one its unselected edge.
    /// </summary>
    public void OnAnyDragStart()
    {
        _selectedEdge.gameObject.SetActive(_draggedItem != null);
        _unselectedEdge.gameObject.SetActive(_draggedItem == null);
    }

    public void OnAnyDragStop()
    {
        OnAnyDragStart();
    }

    /// <summary>
    /// The weapon is picked up out of this slot and carried by the drag.
    /// </summary>
    public void OnDrag()
    {
        _draggedItem = null;
    }

    public void OnDrop(UIWeaponSelectDragHandler itemToDrag)
    {
        _draggedItem = itemToDrag;

        Transform itemTransform = _draggedItem.transform;
        itemTransform.SetParent(_itemRoot);
        itemTransform.localPosition = Vector3.zero;
        itemTransform.localRotation = Quaternion.identity;
        itemTransform.localScale = Vector3.one;
    }

    public void RemoveItemFromTrade()
    {
        Destroy(_draggedItem.gameObject);
        _draggedItem = null;
    }
}
