/*
 * Runs the character select screen: one carousel card per character, navigation, the mask toggle,
 * and play, back and purchase actions. Initialize spawns the cards, selects the game model's
 * current character and then initializes the scroll snap. Each OnEnable chooses Story or
 * DailyDeath mode from the previous screen, reselects a character, applies any pending
 * SelectCharacter request and subscribes to the frontend button events and selection changes;
 * OnDisable unsubscribes them. Update polls input on every frame, and HasFocus blocks navigation,
 * confirm and cancel while certain popups are open. The screen keeps its own mask flag and mirrors
 * it into the selected card.
 */
using GameState.UIModels;
using UnityEngine;

public class UICharacterSelectScreen : UIScreen
{
    /// <summary>
    /// Set on each OnEnable; it decides the background and where Play leads.
    /// </summary>
    public enum Mode
    {
        Story,
        DailyDeath
    }

    /// <summary>
    /// Returns null when there is no scroll snap or the selected item is not a character card.
    /// </summary>
    public UICharacterSelectAlbumCoverItem SelectedAlbumCoverItem
    {
        get
        {
            if (_scrollRectSnap == null)
            {
                return null;
            }

            return _scrollRectSnap.SelectedItem as UICharacterSelectAlbumCoverItem;
        }
    }

    public CharacterUIModel SelectedCharacter
    {
        get
        {
            var albumCoverItem = SelectedAlbumCoverItem;
            if (albumCoverItem == null)
            {
                return null;
            }

            return albumCoverItem.CharacterModel;
        }
    }

    public GameObject _background;
    public GameObject _scrollViewItemPrefab;
    public UIScrollRectSnap _scrollRectSnap;
    public UIScrollRectSnap _episodeScrollRectSnap;
    public RuntimeAnimatorController _animatorController;
    public string _lockedMessageLocId;
    public string _requiresPurchasLocId;
    /// <summary>
    /// This is the screen's copy of the mask state. Toggles flip it, and each selection change
    /// resets it from the new character's IsMaskOn.
    /// </summary>
    private bool _maskEnabled = false;
    private Mode _mode;

    /// <summary>
    /// Order matters: the cards must exist before SelectCurrentCharacter searches them, and the
    /// selection and _defaultIndex are set before the snap initializes.
    /// </summary>
    public override void Initialize()
    {
        using (new ProfileScope())
        {
            SpawnAlbumCoverPrefabs();

            SelectCurrentCharacter();

            _scrollRectSnap.Initialize();
        }
    }

    /// <summary>
    /// Matches by reference against the game model's selected character, and the first match wins.
    /// If nothing matches, the selection is left unchanged.
    /// </summary>
    private void SelectCurrentCharacter()
    {
        for (int i = 0; i < _scrollRectSnap.Items.Length; i++)
        {
            var item = _scrollRectSnap.Items[i] as UICharacterSelectAlbumCoverItem;
            if (item.CharacterModel == GameState.GameStateBehaviour.Instance.UIGameModel.SelectedCharacter)
            {
                _scrollRectSnap._defaultIndex = i;
                _scrollRectSnap.SelectItem(i, true);
                break;
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only a previous screen equal to the daily death screen gives DailyDeath mode; any other
        // screen counts as Story.
        _mode = UIManager._instance.PreviousScreen == UIManager._instance._dailyDeathScreen ? Mode.DailyDeath : Mode.Story;
        if (_mode == Mode.DailyDeath)
        {
            _background.SetActive(true);
        }
        else
        {
            _background.SetActive(false);
        }

        SelectCurrentCharacter();

        _scrollRectSnap.gameObject.SetActive(true);
        // The episode carousel takes no input while this screen is shown; OnDisable restores it.
        _episodeScrollRectSnap.ReadOnly = true;

        // This runs after SelectCurrentCharacter so a pending request overrides the default
        // selection.
        MaybeHandlePendingSelectCharacter();

        UIManager._instance._onFrontendBackButtonClickEvent += OnFrontendBackButtonClick;
        UIManager._instance._onFrontendPlayButtonClickEvent += OnFrontendPlayButtonClick;
        UIManager._instance._onFrontendPayToUnlockButtonClickEvent += OnFrontendPayToUnlockButtonClick;

        // The selected card is skipped in this loop; every other card refreshes its locked,
        // unlocking or unlocked view.
        foreach (UIAlbumCoverItem item in _scrollRectSnap.Items)
        {
            UICharacterSelectAlbumCoverItem characterItem = item as UICharacterSelectAlbumCoverItem;
            if (characterItem == SelectedAlbumCoverItem)
            {
                continue;
            }

            characterItem.RefreshState();
        }

        // This sync runs before subscribing, and so do the SelectItem calls above, so the first
        // selection plays no tween and does not go through OnSelectedItemChanged.
        OnSelectedItemChangedOrOnInitialization();
        _scrollRectSnap._onSelectedItemChanged += OnSelectedItemChanged;
    }

    protected override void OnDisable()
    {
        // Each handler added in OnEnable is removed here, so handlers do not pile up when the
        // screen is shown again.
        _scrollRectSnap._onSelectedItemChanged -= OnSelectedItemChanged;

        base.OnDisable();

        _episodeScrollRectSnap.ReadOnly = false;

        UIManager._instance._onFrontendBackButtonClickEvent -= OnFrontendBackButtonClick;
        UIManager._instance._onFrontendPlayButtonClickEvent -= OnFrontendPlayButtonClick;
        UIManager._instance._onFrontendPayToUnlockButtonClickEvent -= OnFrontendPayToUnlockButtonClick;
    }

    /// <summary>
    /// Returns false while the controller disconnect, generic, rating select or store popup is
    /// enabled, or while this screen is disabled.
    /// </summary>
    private bool HasFocus()
    {
        if (UIManager._instance._controllerDisconnectPopup.IsEnabled())
        {
            return false;
        }

        if (UIManager._instance._genericPopup.IsEnabled())
        {
            return false;
        }

        if (UIManager._instance._ratingSelectPopup.IsEnabled())
        {
            return false;
        }

        if (UIManager._instance._storePopup.IsEnabled())
        {
            return false;
        }

        if (!IsEnabled())
        {
            return false;
        }

        return true;
    }

    private void OnNavigateLeft()
    {
        if (!HasFocus())
        {
            return;
        }

        _scrollRectSnap.OnPreviousButtonClicked();
    }

    private void OnNavigateRight()
    {
        if (!HasFocus())
        {
            return;
        }

        _scrollRectSnap.OnNextButtonClicked();
    }

    /// <summary>
    /// Confirm does the same as the one frontend button that SetLocked shows: a locked character
    /// opens the purchase flow and an unlocked one starts play.
    /// </summary>
    private void OnConfirmButtonClick()
    {
        if (!HasFocus())
        {
            return;
        }

        if (SelectedAlbumCoverItem.Locked)
        {
            OnFrontendPayToUnlockButtonClick();
        }
        else
        {
            OnFrontendPlayButtonClick();
        }
    }

    private void OnCancelButtonClick()
    {
        if (!HasFocus())
        {
            return;
        }

        OnFrontendBackButtonClick();
    }

    /// <summary>
    /// This flips the screen flag and passes it to the selected card. Analytics receives the new
    /// value.
    /// </summary>
    private void OnToggleMaskButtonClick()
    {
        if (!SelectedAlbumCoverItem.CanUnmask())
        {
            return;
        }

        UIManager.PlayButtonClick();
        OnMaskStateChange(!_maskEnabled);
        GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.CharacterSelect_MaskToggle, _maskEnabled.ToString());
    }

    private void Update()
    {
        UpdateNavigation();

        MaybeTapToUnmask();
    }

    /// <summary>
    /// Left wins over right in the same frame because of the else-if. Repeating actions let a held
    /// input keep moving, while confirm, cancel and the mask toggle fire only on the press.
    /// </summary>
    private void UpdateNavigation()
    {
        if (InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_Left) || InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_TabLeft))
        {
            OnNavigateLeft();
        }
        else if (InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_Right) || InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_TabRight))
        {
            OnNavigateRight();
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
        {
            OnConfirmButtonClick();
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
        {
            OnCancelButtonClick();
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.CharacterSelect_ToggleMask))
        {
            OnToggleMaskButtonClick();
        }
    }

    /// <summary>
    /// A primary press toggles the mask only when the selected character can unmask and
    /// UIManager.RaycastThroughUI returns true.
    /// </summary>
    private void MaybeTapToUnmask()
    {
        if (!SelectedAlbumCoverItem.CanUnmask())
        {
            return;
        }

        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (!UIManager._instance.RaycastThroughUI())
        {
            return;
        }

        UIManager.PlayButtonClick();
        OnMaskStateChange(!_maskEnabled);
        GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.CharacterSelect_MaskToggle, _maskEnabled.ToString());
    }

    /// <summary>
    /// Without a game state instance, no cards are spawned and the carousel stays empty. Card order
    /// follows the Characters collection, and later code reads cards by that index.
    /// </summary>
    public void SpawnAlbumCoverPrefabs()
    {
        if (GameState.GameStateBehaviour.Instance == null)
        {
            return;
        }

        //NOTE: you have to do this here instead of the prefab because this is "local data" to the scene
        foreach (CharacterUIModel model in GameState.GameStateBehaviour.Instance.UIGameModel.Characters)
        {
            var uiAlbumCoverItemGameObject = Instantiate(_scrollViewItemPrefab);
            var uiAlbumCoverItem = uiAlbumCoverItemGameObject.GetComponent<UICharacterSelectAlbumCoverItem>();


            // This must come first because the setter creates _unmaskButton, which the next lines
            // use.
            uiAlbumCoverItem.CharacterModel = model;

            // Every card's buttons call the screen's handlers, and those handlers act on whichever
            // card is selected.
            uiAlbumCoverItem._unmaskButton._unmaskButton.onClick.AddListener(OnTapToUnmaskButtonClick);
            uiAlbumCoverItem._unmaskButton._maskButton.onClick.AddListener(OnTapToMaskButtonClick);

            // Locked characters stay selectable so they can be viewed and purchased.
            uiAlbumCoverItem._canSelectWhenLocked = true;

            // The card needs this snap so SetState can check whether it is selected and whether
            // the snap has recentered.
            uiAlbumCoverItem._scrollRectSnap = _scrollRectSnap;

            _scrollRectSnap.AddItem(uiAlbumCoverItem);
        }
    }

    /// <summary>
    /// Ignored while a blood transition is running. Any pending unlock is finished before the
    /// screen returns to the one that opened it.
    /// </summary>
    public void OnFrontendBackButtonClick()
    {
        if (UIManager._instance.IsBloodTransitionActive())
        {
            return;
        }

        UIManager.PlayButtonClick();

        SelectedAlbumCoverItem.HandleUnresolvedPendingStates();

        UIManager._instance.PreviousScreen.Show();
    }

    /// <summary>
    /// The choice is committed with UseCharacter before any transition starts. Story mode uses the
    /// no-text transition when the selected level has a pre-cinematic, and OnTweenOutComplete runs
    /// when the transition ends.
    /// </summary>
    public void OnFrontendPlayButtonClick()
    {
        if (UIManager._instance.IsBloodTransitionActive())
        {
            return;
        }

        SelectedAlbumCoverItem.HandleUnresolvedPendingStates();

        GameState.GameStateBehaviour.Instance.UIGameModel.UseCharacter(SelectedCharacter);

        UIManager.PlayButtonClick();

        if (_mode == Mode.DailyDeath)
        {
            PlayDailyDeath();
        }
        else if (_mode == Mode.Story)
        {
            if (!UIManager._instance.SelectedLevel.HasPreCinematic)
            {
                UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntro(OnTweenOutComplete);
            }
            else
            {
                UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntroNoText(OnTweenOutComplete);
            }
        }
    }

    private void ShowRatingSelectPopup()
    {
        UIManager._instance.ShowRatingSelectPopup(OnRatingSelectChoice);
    }

    /// <summary>
    /// showGore is not read here. The flow goes back into PlayDailyDeath, which checks
    /// ShouldShowRatingsSelect again before starting.
    /// </summary>
    private void OnRatingSelectChoice(bool showGore)
    {
        PlayDailyDeath();
    }

    private void PlayDailyDeath()
    {
        if (UIManager._instance.ShouldShowRatingsSelect())
        {
            ShowRatingSelectPopup();
        }
        else
        {
            UIManager._instance.StartDailyDeath();
        }
    }

    /// <summary>
    /// Hides the episode carousel, starts play and then hides this screen.
    /// </summary>
    private void OnTweenOutComplete()
    {
        _episodeScrollRectSnap.gameObject.SetActive(false);

        UIManager._instance.StartPlay();
        OnHide();
    }

    /// <summary>
    /// Three paths: purchasing is unavailable and a failure popup shows; the bundle store is used
    /// and opens on the character's default episode; or the character is bought directly while a
    /// waiting icon shows.
    /// </summary>
    public void OnFrontendPayToUnlockButtonClick()
    {
        if (GameState.GameStateBehaviour.Instance.UIGameModel.InAppPurchasingAvailable)
        {
            UIManager.PlayButtonClick();

            // Instance is read as an IGameState, which has no UseEpisodeBundleStore.
            var gameStateBehaviour = GameState.GameStateBehaviour.Instance as GameState.GameStateBehaviour;
            if (gameStateBehaviour.UseEpisodeBundleStore)
            {
                var initialEpisode = GameState.GameStateBehaviour.Instance.UIGameModel.GetDefaultEpisodeForCharacter(SelectedCharacter);
                UIManager._instance._storePopup.Show(initialEpisode, SelectedCharacter, OnStoreComplete);
            }
            else
            {
                UIManager._instance.ShowWaitingIcon();
                SelectedCharacter.Buy(BuyCharacterSuccess, BuyCharacterFailed);
            }
        }
        else
        {
            UIManager.PlayButtonClickFailed();
            UIManager._instance._genericPopup.ShowInAppPurchasingInactive();
        }
    }

    /// <summary>
    /// Only the selected card's character root stays active, so only one 3D character is visible at
    /// a time.
    /// </summary>
    private void OnSelectedItemChangedOrOnInitialization()
    {
        for (int i = 0; i < _scrollRectSnap.Items.Length; i++)
        {
            var item = _scrollRectSnap.Items[i] as UICharacterSelectAlbumCoverItem;

            item._characterRoot.SetActive(_scrollRectSnap.SelectedIndex == i);
        }
    }

    /// <summary>
    /// Example: moving from index 3 to 2 makes left true, so card 3 gets TweenOutRight and card 2
    /// gets TweenInLeft. Moving from 2 to 3 gives TweenOutLeft and TweenInRight.
    /// </summary>
    public void OnSelectedItemChanged(int index, int previousIndex)
    {
        OnSelectedItemChangedOrOnInitialization();

        bool left = index < previousIndex;

        (_scrollRectSnap.Items[previousIndex] as UICharacterSelectAlbumCoverItem).SetAnimatorState(left ? UICharacterSelectAlbumCoverItem.AnimatorState.TweenOutRight : UICharacterSelectAlbumCoverItem.AnimatorState.TweenOutLeft);
        (_scrollRectSnap.Items[index] as UICharacterSelectAlbumCoverItem).SetAnimatorState(left ? UICharacterSelectAlbumCoverItem.AnimatorState.TweenInLeft : UICharacterSelectAlbumCoverItem.AnimatorState.TweenInRight);

        SetLocked(SelectedCharacter.Locked);

        // The screen's mask flag is reset from the newly selected character's model.
        OnMaskStateChange(SelectedCharacter.IsMaskOn);

        // Writing the selection back to the game model lets SelectCurrentCharacter return to this
        // character the next time the screen opens.
        GameState.GameStateBehaviour.Instance.UIGameModel.SelectedCharacter = SelectedCharacter;
        GameState.GameStateBehaviour.Instance.Analytics.CharacterSelect_ViewCharacter(SelectedCharacter);
    }

    /// <summary>
    /// Exactly one of the Play and Pay buttons is active; the base-class flags and the UIManager
    /// buttons are set together.
    /// </summary>
    public void SetLocked(bool locked)
    {
        showFrontendPayToUnlockButton = locked;
        showFrontendPlayButton = !locked;

        UIManager._instance._frontendPayToUnlockButton.gameObject.SetActive(locked);
        UIManager._instance._frontendPlayButton.gameObject.SetActive(!locked);
    }

    /// <summary>
    /// Sets the state to unmasked instead of toggling it, so repeated clicks give the same result.
    /// </summary>
    public void OnTapToUnmaskButtonClick()
    {
        UIManager.PlayButtonClick();
        OnMaskStateChange(false);
        GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.CharacterSelect_MaskToggle, _maskEnabled.ToString());
    }

    public void OnTapToMaskButtonClick()
    {
        UIManager.PlayButtonClick();
        OnMaskStateChange(true);
        GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.CharacterSelect_MaskToggle, _maskEnabled.ToString());
    }

    /// <summary>
    /// The flag is stored even when no card is selected. The Unity object check treats a missing or
    /// destroyed card as false.
    /// </summary>
    private void OnMaskStateChange(bool maskEnabled)
    {
        _maskEnabled = maskEnabled;

        if (SelectedAlbumCoverItem)
        {
            SelectedAlbumCoverItem.EnableMask(maskEnabled);
        }
    }

    /// <summary>
    /// Purchase success and failure both end here. The buttons and every card, including the
    /// selected one, are rebuilt from the models' current lock state.
    /// </summary>
    private void OnStoreComplete()
    {
        SetLocked(SelectedCharacter.Locked);

        foreach (UIAlbumCoverItem item in _scrollRectSnap.Items)
        {
            UICharacterSelectAlbumCoverItem characterItem = item as UICharacterSelectAlbumCoverItem;
            characterItem.RefreshState();
        }
    }

    private void BuyCharacterSuccess(object output)
    {
        UIManager._instance.HideWaitingIcon();
        OnStoreComplete();
    }

    private void BuyCharacterFailed()
    {
        UIManager._instance.HideWaitingIcon();
        OnStoreComplete();
    }

    private CharacterUIModel _pendingCharacterSelect;
    /// <summary>
    /// This only records the request; the next OnEnable applies it, so it has to be called before
    /// the screen is shown.
    /// </summary>
    public void SelectCharacter(CharacterUIModel characterModel)
    {
        _pendingCharacterSelect = characterModel;
    }

    /// <summary>
    /// With no request, the current index is selected again immediately. With a request, the loop
    /// does not break, so the last matching card wins. A model that is not in the list leaves the
    /// earlier selection in place. The request is cleared in both cases.
    /// </summary>
    private void MaybeHandlePendingSelectCharacter()
    {
        if (_pendingCharacterSelect == null)
        {
            _scrollRectSnap.SelectItem(_scrollRectSnap.SelectedIndex, true);
            return;
        }

        for (int i = 0; i < _scrollRectSnap.Items.Length; i++)
        {
            var item = _scrollRectSnap.Items[i] as UICharacterSelectAlbumCoverItem;
            if (item.CharacterModel == _pendingCharacterSelect)
            {
                _scrollRectSnap._defaultIndex = i;
                _scrollRectSnap.SelectItem(i, true);
            }
        }

        _pendingCharacterSelect = null;
    }
}
