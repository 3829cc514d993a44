/*
 * Drives an episode-picking carousel. It builds one album-cover item per episode of the first
 * series, snaps to the last played episode, and shows either the shared Play button or the
 * Pay-to-unlock button depending on whether the selected episode is locked. While the screen is
 * enabled it listens to UIManager's frontend button events and to the scroll snap's
 * selection-changed event, and OnDisable removes those handlers again. Update polls controller
 * input every frame and sends it through the same handlers, each gated by HasFocus so that open
 * popups block it. Purchase results refresh every cover and the button pair.
 */
using System;
using GameState;
using GameState.UIModels;
using UnityEngine;
using UnityEngine.UI;

public class UIEpisodeSelectScreen : UIScreen
{
	public UIEpisodeAlbumCoverItem SelectedItem
	{
		get
		{
			// The "as" cast yields null when nothing is selected or the selected item is another
			// UIAlbumCoverItem type.
			return this._episodeSelectScrollViewScrollRectSnap.SelectedItem as UIEpisodeAlbumCoverItem;
		}
	}

	public EpisodeUIModel SelectedEpisode
	{
		get
		{
			if (this.SelectedItem == null)
			{
				return null;
			}
			return this.SelectedItem.EpisodeModel;
		}
	}

	public override void Initialize()
	{
		using (new ProfileScope())
		{
			// Items must exist before SelectCurrentEpisode can search them, and the snap is
			// initialized last, after its default index has been set.
			this.SpawnScrollViewItemPrefabs();
			this.SelectCurrentEpisode();
			this.SetLocked(false);
			this._episodeSelectScrollViewScrollRectSnap.Initialize();
		}
	}

	private void SelectCurrentEpisode()
	{
		// Compares by reference against LastPlayedEpisode; if no item matches, the snap's default
		// index and selection stay unchanged.
		for (int i = 0; i < this._episodeSelectScrollViewScrollRectSnap.Items.Length; i++)
		{
			UIEpisodeAlbumCoverItem item = this._episodeSelectScrollViewScrollRectSnap.Items[i] as UIEpisodeAlbumCoverItem;
			if (item.EpisodeModel == GameStateBehaviour.Instance.UIGameModel.LastPlayedEpisode)
			{
				// Also stored as the default so the snap's own Initialize starts on this item.
				this._episodeSelectScrollViewScrollRectSnap._defaultIndex = i;
				this._episodeSelectScrollViewScrollRectSnap.SelectItem(i, true);
				break;
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Re-selects the last played episode each time the screen is shown, not the episode that
		// was last browsed.
		this.SelectCurrentEpisode();
		this._episodeSelectScrollViewScrollRectSnap.gameObject.SetActive(true);
		this._episodeSelectScrollViewGraphicsRaycaster.enabled = true;
		UIManager._instance._onFrontendBackButtonClickEvent += this.OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent += this.OnFrontendPlayButtonClick;
		UIManager._instance._onFrontendPayToUnlockButtonClickEvent += this.OnFrontendPayToUnlockButtonClick;
		// Selects again now that the snap's GameObject is active, since leaving through Back hid
		// it in DisableAlbumCoverItems.
		this._episodeSelectScrollViewScrollRectSnap.SelectItem(this._episodeSelectScrollViewScrollRectSnap.SelectedIndex, true);
		foreach (UIAlbumCoverItem item in this._episodeSelectScrollViewScrollRectSnap.Items)
		{
			(item as UIEpisodeAlbumCoverItem).RefreshState();
		}
		// Subscribed after the selections above, so those selections cannot reach
		// OnSelectedItemChanged through this handler.
		this._episodeSelectScrollViewScrollRectSnap._onSelectedItemChanged += this.OnSelectedItemChanged;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		UIManager._instance._onFrontendBackButtonClickEvent -= this.OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent -= this.OnFrontendPlayButtonClick;
		UIManager._instance._onFrontendPayToUnlockButtonClickEvent -= this.OnFrontendPayToUnlockButtonClick;
		// Leaves the shared Play button visible for whichever screen comes next.
		this.SetLocked(false);
		this._episodeSelectScrollViewScrollRectSnap._onSelectedItemChanged -= this.OnSelectedItemChanged;
	}

	private void Update()
	{
		// Left wins when left and right are both held; the cancel, confirm and level-select checks
		// are independent, so several can fire in the same frame.
		if (InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_Left) || InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_TabLeft))
		{
			this.OnNavigateLeft();
		}
		else if (InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_Right) || InputManager._instance.GetActionRepeating(InputManager.Action.Navigate_TabRight))
		{
			this.OnNavigateRight();
		}
		if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
		{
			this.OnCancelButtonClick();
		}
		if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
		{
			this.OnConfirmButtonClick();
		}
		if (InputManager._instance.GetActionDown(InputManager.Action.EpisodeSelect_LevelSelect))
		{
			this.OnLevelSelectButtonClick();
		}
	}

	private bool HasFocus()
	{
		// Focus is lost while the controller-disconnect, generic or store popup is open, or while
		// this screen is disabled.
		return !UIManager._instance._controllerDisconnectPopup.IsEnabled() && !UIManager._instance._genericPopup.IsEnabled() && !UIManager._instance._storePopup.IsEnabled() && this.IsEnabled();
	}

	private void OnNavigateLeft()
	{
		if (!this.HasFocus())
		{
			return;
		}
		this._episodeSelectScrollViewScrollRectSnap.OnPreviousButtonClicked();
	}

	private void OnNavigateRight()
	{
		if (!this.HasFocus())
		{
			return;
		}
		this._episodeSelectScrollViewScrollRectSnap.OnNextButtonClicked();
	}

	private void OnConfirmButtonClick()
	{
		if (!this.HasFocus())
		{
			return;
		}
		// A locked episode turns Confirm into the purchase path instead of play.
		if (this.SelectedEpisode.Locked)
		{
			this.OnFrontendPayToUnlockButtonClick();
			return;
		}
		this.OnFrontendPlayButtonClick();
	}

	private void OnCancelButtonClick()
	{
		if (!this.HasFocus())
		{
			return;
		}
		this.OnFrontendBackButtonClick();
	}

	private void DisableAlbumCoverItems()
	{
		this._episodeSelectScrollViewScrollRectSnap.gameObject.SetActive(false);
		this._episodeSelectScrollViewGraphicsRaycaster.enabled = false;
	}

	public void SpawnScrollViewItemPrefabs()
	{
		if (GameStateBehaviour.Instance == null || GameStateBehaviour.Instance.UIGameModel == null)
		{
			return;
		}
		// Each cover can be selected while locked, links back to the snap, and routes its
		// level-select button and enter events to this screen; its episode model is assigned after
		// it has been added.
		foreach (EpisodeUIModel episodeUIModel in GameStateBehaviour.Instance.UIGameModel.Series[0].Episodes)
		{
			UIEpisodeAlbumCoverItem coverItem = UnityEngine.Object.Instantiate<GameObject>(episodeUIModel.EpisodeSelectScreenPrefab).GetComponent<UIEpisodeAlbumCoverItem>();
			coverItem._canSelectWhenLocked = true;
			this._episodeSelectScrollViewScrollRectSnap.AddItem(coverItem);
			coverItem._scrollRectSnap = this._episodeSelectScrollViewScrollRectSnap;
			coverItem._levelSelectButton.onClick.AddListener(this.OnLevelSelectButtonClick);
			coverItem._onEnterCompleteEvent += this.OnTriggerCompletingDone;
			coverItem._onEnterUnlockedEvent += this.OnTriggerUnlockingDone;
			coverItem.EpisodeModel = episodeUIModel;
		}
	}

	public void OnFrontendBackButtonClick()
	{
		UIManager.PlayButtonClick();
		// Resolves pending states on the current cover before the screen is left.
		this.SelectedItem.HandleUnresolvedPendingStates();
		this.DisableAlbumCoverItems();
		UIManager._instance._titleScreen.Show();
	}

	public void OnFrontendPlayButtonClick()
	{
		UIManager.PlayButtonClick();
		this.SelectedItem.HandleUnresolvedPendingStates();
		if (this.SelectedEpisode != null)
		{
			// Without a selected episode, UIManager keeps its previous SelectedLevel.
			UIManager._instance.SelectedLevel = this.SelectedEpisode.SelectedLevel;
		}
		UIManager._instance._characterSelectScreen.Show();
	}

	public void OnFrontendPayToUnlockButtonClick()
	{
		if (!GameState.GameStateBehaviour.Instance.UIGameModel.InAppPurchasingAvailable)
		{
			UIManager.PlayButtonClickFailed();
			UIManager._instance._genericPopup.ShowInAppPurchasingInactive();
			return;
		}
		UIManager.PlayButtonClick();
		// The store popup reports back through OnStoreComplete; the direct Buy path shows a
		// waiting icon, which both Buy callbacks hide.
		if ((GameState.GameStateBehaviour.Instance as GameState.GameStateBehaviour).UseEpisodeBundleStore)
		{
			UIManager._instance._storePopup.Show(this.SelectedEpisode, this.SelectedEpisode.DefaultCharacter, new UIStorePopup.OnCompleteEvent(this.OnStoreComplete));
			return;
		}
		UIManager._instance.ShowWaitingIcon();
		this.SelectedEpisode.Buy(new Action<EpisodeUIModel>(this.BuyEpisodeSuccess), new Action(this.BuyEpisodeFailed));
	}

	public void OnLevelSelectButtonClick()
	{
		// Level select needs the model flag first and focus second.
		if (!GameState.GameStateBehaviour.Instance.UIGameModel.ShowLevelSelect)
		{
			return;
		}
		if (!this.HasFocus())
		{
			return;
		}
		UIManager.PlayButtonClick();
		UIManager._instance._levelSelectScreen.Show();
	}

	public void OnSelectedItemChanged(int index, int previousIndex)
	{
		// Every selection change syncs the button pair, passes the episode's level on when it has
		// one, and logs an analytics view.
		this.SetLocked(this.SelectedEpisode.Locked);
		if (this.SelectedEpisode.SelectedLevel != null)
		{
			UIManager._instance.SelectedLevel = this.SelectedEpisode.SelectedLevel;
		}
		GameState.GameStateBehaviour.Instance.Analytics.EpisodeSelect_ViewedEpisode(this.SelectedEpisode);
	}

	private void OnTriggerCompletingDone()
	{
		if (!base.isActiveAndEnabled)
		{
			return;
		}
		// With 5 items and SelectedIndex 2, finishing the complete animation moves the snap to
		// index 3 unless that episode is locked; at index 4, nextIndex 5 equals Length, so nothing
		// happens.
		int nextIndex = this._episodeSelectScrollViewScrollRectSnap.SelectedIndex + 1;
		if (nextIndex >= this._episodeSelectScrollViewScrollRectSnap.Items.Length)
		{
			return;
		}
		UIEpisodeAlbumCoverItem nextItem = this._episodeSelectScrollViewScrollRectSnap.Items[nextIndex] as UIEpisodeAlbumCoverItem;
		if (nextItem.EpisodeModel.Locked)
		{
			return;
		}
		this._episodeSelectScrollViewScrollRectSnap.SelectItem(this._episodeSelectScrollViewScrollRectSnap.SelectedIndex + 1, false);
	}

	private void OnTriggerUnlockingDone()
	{
	}

	public void SetLocked(bool locked)
	{
		// The flags and UIManager's button objects are set together, so only one of Play and
		// Pay-to-unlock is active.
		this.showFrontendPayToUnlockButton = locked;
		this.showFrontendPlayButton = !locked;
		UIManager._instance._frontendPayToUnlockButton.gameObject.SetActive(locked);
		UIManager._instance._frontendPlayButton.gameObject.SetActive(!locked);
	}

	private void OnStoreComplete()
	{
		// Reads Locked again instead of assuming the purchase succeeded, then refreshes every
		// cover.
		this.SetLocked(this.SelectedEpisode.Locked);
		foreach (UIAlbumCoverItem item in this._episodeSelectScrollViewScrollRectSnap.Items)
		{
			(item as UIEpisodeAlbumCoverItem).RefreshState();
		}
	}

	private void BuyEpisodeSuccess(object output)
	{
		UIManager._instance.HideWaitingIcon();
		this.OnStoreComplete();
	}

	private void BuyEpisodeFailed()
	{
		// Failure takes the same refresh path as success, so the UI reflects whatever lock state
		// the model now has.
		UIManager._instance.HideWaitingIcon();
		this.OnStoreComplete();
	}

	public UIScrollRectSnap _episodeSelectScrollViewScrollRectSnap;

	public GraphicRaycaster _episodeSelectScrollViewGraphicsRaycaster;

	public string _lockedMessageLocId;

	public GameObject _lockedEpisodePrefab;

	public UIEpisodeSelectScreen.SepiatoneColors _sepiatone_image;

	public UIEpisodeSelectScreen.SepiatoneColors _sepiatone_text;

	public UIEpisodeSelectScreen.SepiatoneColors _sepiatone_character;

	public AudioClip _unlockingSound;

	public AudioClip _completingSound;

	/// <summary>
	/// Serializable so each colour pair can be edited in the Inspector as a nested field.
	/// </summary>
	[Serializable]
	public class SepiatoneColors
	{
		public Color _intensityColor;

		public Color _sepiaConvert;
	}
}
