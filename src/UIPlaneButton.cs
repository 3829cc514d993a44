/*
 * Tints a material between pressed and normal colors on pointer down and up, and on a drop reports
 * the dragged weapon to UIManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPlaneButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDropHandler {
	public Material _material;
	public Color _normalColor;
	public Color _pressedColor;

	public void OnPointerDown(PointerEventData eventData) {
		_material.color = _pressedColor;
	}

	public void OnPointerUp(PointerEventData eventData) {
		_material.color = _normalColor;
	}

	public void OnDrop(PointerEventData eventData) {
		UIWeaponSelectDragHandler dragHandler = eventData.pointerDrag.GetComponent<UIWeaponSelectDragHandler>();

		if(dragHandler == null) {
			return;
		}
		// The dragged object's handler points through _itemToDrag to another handler, and that
		// handler's weapon model is what gets reported.
		UIWeaponSelectDragHandler inventoryItem = dragHandler._itemToDrag;

		if(inventoryItem == null) {
			return;
		}

		UIManager._instance.OnWeaponChanged(inventoryItem._weaponSelectGridItem._weaponUIModel);
	}
}
