/*
 * Shows a store popup that offers two tiles, a single episode or character pack and a bundle, and
 * runs their purchase. Show fills both tiles, links their buy buttons for left and right
 * controller movement, and opens the popup. A buy click shows the waiting icon and starts the
 * purchase. On success the popup either waits in the RewardCrate state until the reward reveal is
 * dismissed or closes at once. Failure and Back close it and invoke the completion callback.
 */
using System;
using GameState.UIModels;
using UnityEngine;
using UnityEngine.UI;

public class UIStorePopup : UIPopup
{
    public delegate void OnCompleteEvent();
    public ControllerNavigation _controllerNavigation;
    public Button _backButton;
    public UIStore_EpisodePack _episodePack;
    public UIStore_EpisodePack _megaBundle;
    private OnCompleteEvent _onCompleteEvent;
    /// <summary>
    /// Idle accepts navigation and input, while RewardCrate only waits for the reveal popup to
    /// report its last item dismissed.
    /// </summary>
    private State _state;

    private enum State
    {
        Idle,
        RewardCrate
    }

    public override void Initialize()
    {
        _backButton.onClick.AddListener( OnBackButtonClick );
    }

    public void Show( EpisodeUIModel episode, CharacterUIModel character, OnCompleteEvent onCompleteEvent )
    {
        _state = State.Idle;
        _onCompleteEvent = onCompleteEvent;

        _episodePack.Initialize( episode, character, false, OnBuyButtonClick );
        _megaBundle.Initialize( episode, character, true, OnBuyButtonClick );

        // Navigation is a struct, so it is copied, edited and written back; editing the copy alone
        // would leave the button unchanged.
        var navigation = _episodePack._buyButton.navigation;
        navigation.selectOnRight = _megaBundle._buyButton;
        _episodePack._buyButton.navigation = navigation;

        navigation = _megaBundle._buyButton.navigation;
        navigation.selectOnLeft = _episodePack._buyButton;
        _megaBundle._buyButton.navigation = navigation;

        // Both the current and the default selection start on the single pack's buy button.
        _controllerNavigation.Selection = _controllerNavigation._defaultSelection = _episodePack._buyButton;

        base.Show();
    }

    private void OnBuyButtonClick( UIStore_EpisodePack item )
    {
        UIManager._instance.ShowWaitingIcon();

        // The bundle check comes first because the bundle tile is initialized with the same
        // episode and character; in any other order it would buy the episode. The bundle is bought
        // through the first DLC pack entry.
        if( item.MegaBundle )
        {
            GameState.GameStateBehaviour.Instance.UIGameModel.DLCPacks[ 0 ].Buy( OnPurchaseSuccess, OnPurchaseFailure );
        }
        else if( item.Episode != null )
        {
            item.Episode.Buy( OnPurchaseSuccess, OnPurchaseFailure );
        }
        else if( item.Character != null )
        {
            item.Character.Buy( OnPurchaseSuccess, OnPurchaseFailure );
        }
    }

    private void OnPurchaseSuccess( object output )
    {
        // When a reward crate is shown, the waiting icon is hidden here and closing is left to
        // Update, which waits for the reveal to be dismissed.
        if( UIManager._instance.MaybeShowRewardCrate() )
        {
            UIManager._instance.HideWaitingIcon();
            _state = State.RewardCrate;
        }
        else
        {
            OnComplete();
        }
    }

    private void OnPurchaseFailure()
    {
        OnComplete();
    }

    /// <summary>
    /// Success, failure and Back all end here: the waiting icon is hidden, the popup closes, then
    /// the callback given to Show runs.
    /// </summary>
    private void OnComplete()
    {
        UIManager._instance.HideWaitingIcon();
        Hide();

        if( _onCompleteEvent != null )
        {
            _onCompleteEvent();
        }
    }

    public void OnBackButtonClick()
    {
        UIManager.PlayButtonClick();
        OnComplete();
    }

    private bool HasFocus()
    {
        // Input is ignored while any overlaying popup is open. That includes the waiting icon
        // shown during a purchase, so Confirm cannot start a second purchase.
        if( !IsEnabled() ) return false;

        if( UIManager._instance._waitingIconPopup.IsEnabled() ) return false;
        if( UIManager._instance._rewardRevealPopup.IsEnabled() ) return false;
        if( UIManager._instance._controllerDisconnectPopup.IsEnabled() ) return false;
        if( UIManager._instance._genericPopup.IsEnabled() ) return false;

        return true;
    }

    private void OnCancel()
    {
        if( !HasFocus() ) return;

        OnBackButtonClick();
    }

    private void Update()
    {
        if( _state == State.Idle )
        {
            if( HasFocus() )
            {
                _controllerNavigation.Update();

                if( InputManager._instance.GetActionDown( InputManager.Action.Cancel ) )
                {
                    OnCancel();
                }

                if( InputManager._instance.GetActionDown( InputManager.Action.Confirm ) )
                {
                    // Confirm expects the selected object to carry a UIStore_EpisodePack
                    // component, so the tile that owns it decides what is bought.
                    var item = _controllerNavigation.Selection.GetComponent<UIStore_EpisodePack>();
                    OnBuyButtonClick( item );
                }
            }
        }
        else if( _state == State.RewardCrate )
        {
            if( UIManager._instance._rewardRevealPopup.LastItemDismissed )
            {
                OnComplete();
            }
        }
    }
}
