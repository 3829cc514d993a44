/*
 * Buying shows the waiting icon until the purchase calls back. Success hides this popup and passes
 * the bought weapons to the reward reveal, while failure only hides the icon and leaves the popup
 * open. Cancel input acts like the back button.
 */
using System.Collections.Generic;
using GameState;
using GameState.UIModels;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Offers the weapon pack for sale; a bought pack is opened at once in the reward reveal.
/// </summary>
public class UIBuyWeaponPacksPopup : UIPopup
{
    public TextMeshProUGUI _title;
    public TextMeshProUGUI _price;
    public Button _buyButton;
    public Button _backButton;

    /// <summary>
    /// Always the first pack in the model's list, read afresh on each use.
    /// </summary>
    private WeaponPackUIModel WeaponPack
    {
        get { return GameStateBehaviour.Instance.UIGameModel.WeaponPacks[0]; }
    }

    public override void Initialize()
    {
        _buyButton.onClick.AddListener(OnBuyButtonClick);
        _backButton.onClick.AddListener(OnBackButtonClick);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Title and price are set on every show, so they follow the current pack and language.
        _title.text = LocalizationManager.Instance.Translate(WeaponPack.Name_BabelID);
        _price.text = WeaponPack.LocalizedPriceString;
    }

    private void Update()
    {
        // Cancel is ignored while the waiting icon or a generic popup is up, so it cannot close
        // this popup beneath them.
        if (UIManager._instance._waitingIconPopup.IsEnabled() || UIManager._instance._genericPopup.IsEnabled())
        {
            return;
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
        {
            OnBackButtonClick();
        }
    }

    private void OnBuyButtonClick()
    {
        UIManager.PlayButtonClick();
        UIManager._instance.ShowWaitingIcon();
        GameStateBehaviour.Instance.UIGameModel.BuyWeaponPack(WeaponPack, OnPurchaseSuccess, OnPurchaseFailure);
    }

    private void OnPurchaseSuccess(WeaponUIModel[] weapons)
    {
        UIManager._instance.HideWaitingIcon();
        Hide();
        UIManager._instance._rewardRevealPopup.ShowRewardDrop(new List<WeaponUIModel>(weapons));
    }

    private void OnPurchaseFailure()
    {
        UIManager._instance.HideWaitingIcon();
    }

    private void OnBackButtonClick()
    {
        UIManager.PlayButtonClick();
        Hide();
    }
}
