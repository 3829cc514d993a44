using System;
using GameState;
using GameState.Models;
using GameState.UIModels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One weapon in the weapon select grid. Its button equips the weapon, its drag handler carries a
/// copy to the trade slots, and selecting it (button navigation) makes it the popup's selected item.
/// The count shown leaves out the copies already in the trade.
/// </summary>
public class UIWeaponSelectGridItem : MonoBehaviour, ISelectHandler
{
    public Button _button;
    public UIWeaponSelectDragHandler _dragHandler;
    public TextMeshProUGUI _nameText;
    public TextMeshProUGUI _countText;
    public GameObject _equippedMarker;
    public GameObject _selectedMarker;

    [NonSerialized]
    public WeaponUIModel _weaponUIModel;
    [NonSerialized]
    public UIWeaponSelectAlbumCoverItem _albumCoverItem;

    private int _countInTrade;
    private bool _equipped;

    private static UIWeaponSelectPopup Popup
    {
        get { return UIManager._instance._weaponSelectPopup; }
    }

    public void Initialize(WeaponUIModel weaponUIModel, UIWeaponSelectAlbumCoverItem uiWeaponSelectAlbumCoverItem)
    {
        _weaponUIModel = weaponUIModel;
        _albumCoverItem = uiWeaponSelectAlbumCoverItem;
        _dragHandler._weaponSelectGridItem = this;
        _nameText.text = LocalizationManager.Instance.Translate(weaponUIModel.Name_BabelID);
        _button.onClick.AddListener(OnEquipButtonClick);
    }

    private bool IsUnarmed()
    {
        return _weaponUIModel == GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon;
    }

    private int GetCountNotInTrade()
    {
        return _weaponUIModel.Quantity - _countInTrade;
    }

    public bool CanEquip()
    {
        return IsUnarmed() || GetCountNotInTrade() > 0;
    }

    /// <summary>
    /// Unarmed never trades, and once the trade holds a weapon only weapons of its tier can join.
    /// </summary>
    public bool CanTrade()
    {
        WeaponTier tradeTier;
        return !IsUnarmed() && GetCountNotInTrade() > 0 && (!Popup.GetTradeTier(out tradeTier) || tradeTier == _weaponUIModel.Tier);
    }

    public bool IsEquipped()
    {
        return _equipped;
    }

    public void Equip(bool equip)
    {
        _equipped = equip;
        _equippedMarker.SetActive(equip);
    }

    public void Select(bool select)
    {
        _selectedMarker.SetActive(select);
    }

    public void OnEquipButtonClick()
    {
        if (!CanEquip())
        {
            UIManager.PlayButtonClickFailed();
            return;
        }

        Popup.OnItemEquipped(this);
    }

    public void OnSelect(BaseEventData eventData)
    {
        Popup.OnItemSelected(this);
    }

    public void OnAddToTrade()
    {
        _countInTrade++;
    }

    public void OnRemoveFromTrade()
    {
        _countInTrade--;
    }

    /// <summary>
    /// A copy still in a slot when the trade is cleared, after the trade is done or as the popup
    /// closes. A traded copy is already gone from the model's quantity.
    /// </summary>
    public void OnItemTraded()
    {
        _countInTrade--;
    }

    /// <summary>
    /// Quantities also change outside the popup (loot drops, trades), so the count is read every
    /// frame.
    /// </summary>
    private void Update()
    {
        _countText.text = Popup._weaponCountMarkerTranslated + GetCountNotInTrade();
    }
}
