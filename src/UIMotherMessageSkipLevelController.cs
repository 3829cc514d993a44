using UnityEngine;
using UnityEngine.UI;

public class UIMotherMessageSkipLevelController : UIPopup
{
	/// <summary>
	/// Flow: NeedHelp asks about an ad, WaitingForAd fades to black, ShowingAd plays it,
	/// ShowChoices or ShowFreeChoices wait for the message, then WaitForChoice shows the hint card.
	/// AdDismissed and Idle have no per-frame work.
	/// </summary>
	private enum State
	{
		Idle,
		NeedHelp,
		WaitingForAd,
		ShowAd,
		ShowingAd,
		AdDismissed,
		ShowChoices,
		ShowFreeChoices,
		WaitForChoice,
		DailyDeath,
	};

	public ControllerNavigation _controllerNavigation;
	public GameObject _hintCardRoot;

	public Button _headButton;
	public Button _cancelButton;
	public Button _skipLevelButton;
	public Button _getHintButton;
	public Button _getSolutionButton;

	public float _fadeToBlackTime;
	public float _fadeToUITime;

	public string _needHelpLocId;
	public UIMotherMessagePopup.Emote _needHelpEmote;
	public string _needHelpOkLocId;
	public UIMotherMessagePopup.Emote _needHelpOkEmote;
	public string _needHelpCancelLocId;
	public UIMotherMessagePopup.Emote _needHelpCancelEmote;

	public string _skippedAdLocID;
	public UIMotherMessagePopup.Emote _skippedAdEmote;

	public string _adCompleteLocId;
	public string _showFreeChoicesLocId;
	public UIMotherMessagePopup.Emote _adCompleteEmote;

	public string _skipLevelResonseLocId;
	public UIMotherMessagePopup.Emote _skipLevelResponseEmote;

	public UIMotherMessagePopup.Emote _getHintResponseEmote;

	public string _getSolutionResponseLocId;
	public UIMotherMessagePopup.Emote _getSolutionResponseEmote;

	public string _thanksMomLocId;
	public UIMotherMessagePopup.Emote _thanksMomEmote;

	public string _dailyDeathMessageLocId;
	public UIMotherMessagePopup.Emote _dailyDeathMessageEmote;

	public string _dailyDeathMessageOkLocId;
	public UIMotherMessagePopup.Emote _dailyDeathMessageOkEmote;

	public string _weaponselectSwitchWeaponsLocId;
	public UIMotherMessagePopup.Emote _weaponselectSwitchWeaponsEmote;

	public string _weaponselectSwitchAndTradeLocId;
	public UIMotherMessagePopup.Emote _weaponselectSwitchAndTradeEmote;

	public string _weaponSelectOkLocId;
	public UIMotherMessagePopup.Emote _weaponSelectOkEmote;

	public string _weaponselectTier3LocId;
	public UIMotherMessagePopup.Emote _weaponselectTier3Emote;

	private State _state = State.Idle;
	/// <summary>
	/// Set when the player cancels the choices, so reopening goes straight to the choices without
	/// an ad. Cleared by the first player move or when the free choices are shown.
	/// </summary>
	private bool _freeHint = false;

	private bool _enabled = false;
	private bool _fadeToBlackComplete = false;

	public override void Initialize()
	{
		_headButton.onClick.AddListener(OnHeadButtonClick);
		_cancelButton.onClick.AddListener(OnCancelButtonClick);
		_skipLevelButton.onClick.AddListener(OnSkipLevelButtonClick);
		_getHintButton.onClick.AddListener(OnGetHintButtonClick);
		_getSolutionButton.onClick.AddListener(OnGetSolutionButtonClick);
		_hintCardRoot.SetActive(false);
		GameState.GameStateBehaviour.Instance.LevelRunner.PlayEvent += LevelRunner_InGameEvent;
	}

	protected override void OnEnable()
	{
		_enabled = false;
	}

	protected override void OnDisable()
	{
	}

	public override bool IsEnabled()
	{
		return _enabled;
	}

	/// <summary>
	/// OnHeadButtonClick passes false because _enabled is still false when the popup is being
	/// opened.
	/// </summary>
	private bool HasFocus(bool requiresEnabled)
	{
		if (!gameObject.activeInHierarchy)
		{
			return false;
		}

		if (!IsEnabled() && requiresEnabled)
		{
			return false;
		}

		if (UIManager._instance._motherMessagePopup.IsMessageQueued() ||
			UIManager._instance._motherMessagePopup.IsShowingMessage())
		{
			return false;
		}

		if (!HandleInputBehaviour.Instance.CanMove)
		{
			return false;
		}

		if (UIManager._instance._buyWeaponPacksPopup.IsEnabled())
		{
			return false;
		}

		if (UIManager._instance._controllerDisconnectPopup.IsEnabled())
		{
			return false;
		}

		if (UIManager._instance._pauseMenuPopup.IsEnabled())
		{
			return false;
		}

		if (UIManager._instance._bonusScreen.IsEnabled())
		{
			return false;
		}

		if (UIManager._instance.IsBloodTransitionActive())
		{
			return false;
		}

		return true;
	}

	private void OnCancelButtonClick()
	{
		if (!IsEnabled())
		{
			return;
		}

		// The choice buttons and Cancel only act once the hint card is up.
		if(_state != State.WaitForChoice)
		{
			return;
		}

		UIManager.PlayButtonClick();

		if(UIManager._instance._motherMessagePopup.IsShowingMessage())
		{
			UIManager._instance._motherMessagePopup.DismissMessage(UIMotherMessagePopup.Message.DismissState.Dismissed);
		}
		// OnComplete runs first and _freeHint is set after it, so the next head click in this
		// attempt skips the ad.
		OnComplete();
		_freeHint = true;
	}

	private void LevelRunner_InGameEvent(object sender, GameState.Levels.Events.PlayEventArgs e)
	{
		switch (e.Type)
		{
			case GameState.Levels.Events.PlayEventType.FirstPlayerMove:
				_freeHint = false;
				break;
		}
	}

	private bool IsGameplayBusy()
	{
		if (MapBehaviour.Instance.AnyOneStillMoving(false))
		{
			return true;
		}

		if (!MapBehaviour.Instance.IsQueueEmpty())
		{
			return true;
		}

		if (SolutionPlayerBehaviour.Instance)
		{
			if (SolutionPlayerBehaviour.Instance.PlayingHint || SolutionPlayerBehaviour.Instance.IsRewinding)
			{
				return true;
			}
		}

		if (MapBehaviour.Instance.Player.IsStillMoving(true, true))
		{
			return true;
		}

		return false;
	}

	public void OnHeadButtonClick()
	{
		// Ignores repeat presses while a flow is running; _enabled is cleared only by OnComplete
		// or OnEnable.
		if (_enabled)
		{
			return;
		}

		if (UIManager._instance._motherMessagePopup.IsMessageQueued())
		{
			return;
		}

		if (!HasFocus(false))
		{
			return;
		}

		GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MenuOpened);

		if (UIManager._instance._gameOverPopup.IsEnabled())
		{
			UIManager._instance._gameOverPopup.ShowMotherMessage();
		}
		else if (UIManager._instance._weaponSelectPopup.IsEnabled())
		{
			GameState.Models.WeaponTier tradeTier;
			bool tradeAvailable = UIManager._instance._weaponSelectPopup.GetTradeTier(out tradeTier);

			// A Tier3 trade takes precedence over the generic trade message.
			if (tradeAvailable && tradeTier == GameState.Models.WeaponTier.Tier3)
			{
				UIManager._instance._motherMessagePopup.QueueMessage(_weaponselectTier3LocId, _weaponselectTier3Emote,
					_weaponSelectOkLocId, _weaponSelectOkEmote, true, OnMotherMessageDismissed);
			}
			else if (UIManager._instance._weaponSelectPopup.CanTrade())
			{
				UIManager._instance._motherMessagePopup.QueueMessage(_weaponselectSwitchAndTradeLocId, _weaponselectSwitchAndTradeEmote,
					_weaponSelectOkLocId, _weaponSelectOkEmote, true, OnMotherMessageDismissed);
			}
			else
			{
				UIManager._instance._motherMessagePopup.QueueMessage(_weaponselectSwitchWeaponsLocId, _weaponselectSwitchWeaponsEmote,
					_weaponSelectOkLocId, _weaponSelectOkEmote, true, OnMotherMessageDismissed);
			}
		}
		else if(IsGameplayBusy())
		{
			// Busy only changes the emote and leaves _enabled false, so the player can ask again
			// once play settles.
			UIManager._instance._motherMessagePopup.SetEmote(UIMotherMessagePopup.Emote.Busy);
		}
		else if(GameState.GameStateBehaviour.Instance.LevelRunner.LevelType == GameState.UIModels.LevelType.Episodic)
		{
			// Set before any branch so input arriving during the ad or fade is ignored.
			_enabled = true;

			bool ready = AdManager.Instance.IsReady(AdManager.Placement.MotherHelp);

			// After a purchase or a cancelled choice, the choices are offered without an ad,
			// unless the level gives a free hint.
			if (!GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.FreeHint && ShouldSkipAds())
			{
				SetState(State.ShowFreeChoices);
				GameState.GameStateBehaviour.Instance.UIGameModel.MotherHelpClicked();
			}
			else if (GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.FreeHint || !ready)
			{
				if(!ready)
				{
					GameState.GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClient.AnalyticsClientManager.AdType.PuzzleHelp, AnalyticsClient.AnalyticsClientManager.AdInteractionType.NotReady);
				}

				// OnGetHintButtonClick calls OnComplete, which undoes the _enabled set above.
				OnGetHintButtonClick();
				GameState.GameStateBehaviour.Instance.UIGameModel.MotherHelpClicked();
			}
			else
			{
				GameState.GameStateBehaviour.Instance.UIGameModel.MotherHelpClicked();
				SetState(State.NeedHelp);
			}
		}
		else if (GameState.GameStateBehaviour.Instance.LevelRunner.LevelType == GameState.UIModels.LevelType.Daily)
		{
			UIManager._instance._motherMessagePopup.QueueMessage(_dailyDeathMessageLocId, _dailyDeathMessageEmote,
				_dailyDeathMessageOkLocId, _dailyDeathMessageOkEmote, true, OnMotherMessageDismissed);
		}
	}

	private bool ShouldSkipAds()
	{
		if (GameState.GameStateBehaviour.Instance.UIGameModel.IsAnyProductPurchased() || _freeHint)
		{
			return true;
		}

		return false;
	}

	private void Update()
	{
		switch (_state)
		{
			case State.NeedHelp:
				break;

			case State.WaitingForAd:
				UpdateState_WaitingForAd();
				break;

			case State.ShowingAd:
				UpdateState_ShowingAd();
				break;

			case State.ShowChoices:
			case State.ShowFreeChoices:
				UpdateState_ShowChoices();
				break;

			case State.WaitForChoice:
				UpdateState_WaitForChoice();
				break;
		}

		// Polled after the state update every frame; OnHeadButtonClick ignores it while a flow is
		// active.
		if (InputManager._instance.GetActionDown(InputManager.Action.Gameplay_MotherHelp))
		{
			OnHeadButtonClick();
		}
	}

	private void SetState(State state)
	{
		// Exit actions must run before _state changes, because the switch reads the outgoing
		// state.
		switch (_state)
		{
			case State.NeedHelp:
				break;

			case State.WaitingForAd:
				break;

			case State.ShowingAd:
				ExitState_ShowingAd();
				break;

			case State.ShowChoices:
				break;

			case State.WaitForChoice:
				break;
		}

		_state = state;

		switch (_state)
		{
			case State.NeedHelp:
				EnterState_NeedHelp();
				break;

			case State.WaitingForAd:
				EnterState_WaitingForAd();
				break;

			case State.ShowingAd:
				EnterState_ShowingAd();
				break;

			case State.ShowChoices:
				EnterState_ShowChoices();
				break;

			case State.ShowFreeChoices:
				EnterState_ShowFreeChoices();
				break;

			case State.WaitForChoice:
				break;
		}
	}

	private void EnterState_NeedHelp()
	{
		UIManager._instance._motherMessagePopup.QueueMessage(_needHelpLocId, _needHelpEmote,
		                                                     _needHelpOkLocId, _needHelpOkEmote,
		                                                     _needHelpCancelLocId, _needHelpCancelEmote,
		                                                     true, OnNeedHelpAdResponse);
	}

	private void OnNeedHelpAdResponse(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState)
	{

		// Only the OK button leads on to the ad; any other dismiss state closes the flow without one.
		switch (dismissState)
		{
			case UIMotherMessagePopup.Message.DismissState.ConfirmClicked:
				SetState(State.WaitingForAd);
				break;

			default:
				OnComplete();
				break;
		}
	}

	private void EnterState_WaitingForAd()
	{
		// Cleared before the fade starts, so a flag left over from an earlier fade cannot end the
		// wait early.
		_fadeToBlackComplete = false;
		UIManager._instance.FadeUIToBlack(_fadeToBlackTime, OnFadeToBlackComplete);
	}

	private void OnFadeToBlackComplete()
	{
		_fadeToBlackComplete = true;
	}

	private void UpdateState_WaitingForAd()
	{
		// The ad waits for the question message to close and for the screen to be fully black.
		if(UIManager._instance._motherMessagePopup.IsShowingMessage())
		{
			return;
		}

		if(!_fadeToBlackComplete)
		{
			return;
		}

		// Readiness is checked again because it can change between the head click and the end of
		// the fade.
		if(!AdManager.Instance.IsReady(AdManager.Placement.MotherHelp))
		{
			GameState.GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClient.AnalyticsClientManager.AdType.PuzzleHelp, AnalyticsClient.AnalyticsClientManager.AdInteractionType.NotReady);

			// With no ad available, the player still gets the choices, over the UI again.
			UIManager._instance.FadeBlackToUI(_fadeToUITime, OnFadeBlackToUIComplete);
			SetState(State.ShowFreeChoices);
			return;
		}

		SetState(State.ShowingAd);
	}

	private void EnterState_ShowingAd()
	{
		AdManager.Instance.Show(AdManager.Placement.MotherHelp, OnAdResultCallback);

		GameState.GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClient.AnalyticsClientManager.AdType.PuzzleHelp, AnalyticsClient.AnalyticsClientManager.AdInteractionType.Show);
	}

	private void OnAdResultCallback(AdManager.Status result)
	{
		if(result == AdManager.Status.Finished)
		{
			GameState.GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClient.AnalyticsClientManager.AdType.PuzzleHelp, AnalyticsClient.AnalyticsClientManager.AdInteractionType.Finished);

			// Only a finished ad unlocks the choices; ShowChoices fades the UI back in.
			SetState(State.ShowChoices);
		}
		else
		{
			UIManager._instance.FadeBlackToUI(_fadeToUITime, OnFadeBlackToUIComplete);
			UIManager._instance._motherMessagePopup.QueueMessage(_skippedAdLocID, _skippedAdEmote, _needHelpOkLocId, _needHelpOkEmote, true, OnMotherMessageDismissed);

			// Any result other than Finished or Skipped is reported as Failed.
			GameState.GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClient.AnalyticsClientManager.AdType.PuzzleHelp, result == AdManager.Status.Skipped ? AnalyticsClient.AnalyticsClientManager.AdInteractionType.Skipped : AnalyticsClient.AnalyticsClientManager.AdInteractionType.Failed);
			// AdDismissed does nothing each frame; the skipped-ad message's callback returns the
			// state to Idle.
			SetState(State.AdDismissed);
		}
	}

	private void UpdateState_ShowingAd()
	{
	}

	private void ExitState_ShowingAd()
	{
	}

	private void EnterState_ShowChoices()
	{
		UIManager._instance.FadeBlackToUI(_fadeToUITime, OnFadeBlackToUIComplete);
		UIManager._instance._motherMessagePopup.QueueMessage(_adCompleteLocId, _adCompleteEmote, true, null);
	}

	private void EnterState_ShowFreeChoices()
	{
		_freeHint = false;
		UIManager._instance._motherMessagePopup.QueueMessage(_showFreeChoicesLocId, _adCompleteEmote, true, null);
	}

	private void OnFadeBlackToUIComplete()
	{
	}

	private void UpdateState_ShowChoices()
	{
		// The hint card and choice input wait until the message is fully revealed.
		if (!UIManager._instance._motherMessagePopup.IsInRevealedState())
		{
			return;
		}

		SetState(State.WaitForChoice);
		_hintCardRoot.SetActive(true);
	}

	private void UpdateState_WaitForChoice()
	{
		_controllerNavigation.Update();
		MaybePressButton();

		if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
		{
			OnCancelButtonClick();
		}
	}

	private void MaybePressButton()
	{
		if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
		{
			// A selection that is not a Button is ignored.
			var selectedButton = _controllerNavigation.Selection as Button;
			if (selectedButton == null)
				return;
			selectedButton.onClick.Invoke();
		}
	}

	private void OnSkipLevelButtonClick()
	{
		// OnComplete runs first, so the state is Idle before the response message is queued.
		OnComplete();
		UIManager._instance._motherMessagePopup.QueueMessage(_skipLevelResonseLocId, _skipLevelResponseEmote, _thanksMomLocId, _thanksMomEmote, true, AfterSkipLevelDialog);
		// Dismisses the choices message that is still showing, so the queued response can appear.
		UIManager._instance._motherMessagePopup.DismissMessage(UIMotherMessagePopup.Message.DismissState.Dismissed);
		GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MotherHelp_SkipLevel);
	}

	private void AfterSkipLevelDialog(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState)
	{
		// Skips the level whatever the dismiss state was.
		GameState.GameStateBehaviour.Instance.LevelRunner.SkipLevel();
		UIManager._instance._motherMessagePopup.Hide();
	}

	private void OnGetHintButtonClick()
	{
		OnComplete();
		// The hint text comes from the level being played, not from a field here.
		UIManager._instance._motherMessagePopup.QueueMessage(GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Hint_BabelID, _getHintResponseEmote, _thanksMomLocId, _thanksMomEmote, true, null);
		UIManager._instance._motherMessagePopup.DismissMessage(UIMotherMessagePopup.Message.DismissState.Dismissed);
		GameState.GameStateBehaviour.Instance.LevelRunner.UsedHint = true;
		GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MotherHelp_GetHint);
	}

	private void OnGetSolutionButtonClick()
	{
		OnComplete();
		UIManager._instance._motherMessagePopup.QueueMessage(_getSolutionResponseLocId, _getSolutionResponseEmote, _thanksMomLocId, _thanksMomEmote, true, OnGetSolutionResponseDismissed);
		UIManager._instance._motherMessagePopup.DismissMessage(UIMotherMessagePopup.Message.DismissState.Dismissed);
		GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MotherHelp_GetSolution);
	}

	private void OnGetSolutionResponseDismissed(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState)
	{
		// The solution turn waits until all movement on the map has finished.
		MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(delegate(){
			SolutionPlayerBehaviour.Instance.PlayTurn(true);
		}, false);
	}

	private void OnComplete()
	{
		// Every exit path goes through here, so MenuClosed is logged once per flow.
		GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MenuClosed);
		SetState(State.Idle);
		_hintCardRoot.SetActive(false);
		_enabled = false;
	}

	private void OnMotherMessageDismissed(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState)
	{
		OnComplete();
	}
}
