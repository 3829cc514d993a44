using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITitleScreenSteam : UITitleScreenBase
{
	[SerializeField] public ControllerNavigation _controllerNavigation;
	[SerializeField] public Button _settingsButton;
	[SerializeField] public Button _quitButton;

	private Selection	_selection;
	private State		_state;

	private enum Selection
	{
		DailyDeath,
		Story,
		MurderMarathon,
		Settings,
		Quit,
	}

	/// <summary>
	/// Member names must match the animator's trigger names, because SetState passes
	/// _state.ToString() to SetTrigger.
	/// </summary>
	public enum State
	{
		PressStartTweenIn,
		PressStartIdle,
		RewardCrateDrop,
		PressStartTweenOut,
		MenuTweenIn,
		MenuIdle,
		MenuTweenOut,
	}

	public string _animParam_EyesGlow = "EyesGlow";

	public override void Initialize()
	{
		base.Initialize();
		_settingsButton.onClick.AddListener(OnSettingsButtonClicked);
		_quitButton.onClick.AddListener(OnQuitButtonClicked);

		SetState(State.PressStartTweenIn);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		_controllerNavigation.HighlightSelected();


		//	If this is the first time this screen has been shown
		//	(we're not coming back from another screen)
		//	then start in PressStart Mode
		if(UIManager._instance.PreviousScreen == null)
		{
			SetState(State.PressStartTweenIn);
		}
		//	Else start in the menu state!
		else
		{
			SetState(State.MenuTweenIn);
		}

		//	Show the daily death indicator according to progress
		_dailyDeathIndicator.SetActive(ShouldShowDailyDeathIndicator());
	}

	/// <summary>
	/// Needs both an available daily level and a streak of at least 1. A streak of 0 hides the
	/// indicator.
	/// </summary>
	private bool ShouldShowDailyDeathIndicator()
	{
		if(!GameState.GameStateBehaviour.Instance.UIGameModel.IsDailyDeathLevelAvailable)
			return false;

		if(GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak < 1)
			return false;

		return true;
	}

	/// <summary>
	/// The state is recorded even while the animator is disabled. Each State name doubles as an
	/// animator trigger name, so renaming a member breaks its trigger.
	/// </summary>
	private void SetState(State state)
	{
		_state = state;
		if(_animator.enabled)
			_animator.SetTrigger(_state.ToString());
	}

	protected override void Update()
	{
		//	Blink
		base.Update();

		AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0);

		switch (_state)
		{
			// Tween states end when the current layer-0 clip reaches normalizedTime 1.0, meaning
			// one full play.
			case State.PressStartTweenIn:
			{
				//	If the animation is over, go into the idle
				if(currentState.normalizedTime >= 1.0f)
					SetState(State.PressStartIdle);
			}
			break;
			case State.PressStartIdle:
			{
				if(!HasFocus())
					return;

				//	Check for confirm input
				if(InputManager._instance.GetActionDown(InputManager.Action.Confirm))
					SetState(State.PressStartTweenOut);
			}
			break;
			case State.PressStartTweenOut:
			{
				//	If the animation is over, go into the menu
				if(currentState.normalizedTime >= 1.0f)
				{
					//	Begin the showing of the reward process
					if(MaybeShowRewardCrate())
						SetState(State.RewardCrateDrop);
					else
						SetState(State.MenuTweenIn);
				}
			}
			break;
			// Stays here until the reveal popup reports its item shown.
			case State.RewardCrateDrop:
			{
				if(UIManager._instance._rewardRevealPopup.HasItemBeenShown())
					SetState(State.MenuTweenIn);
			}
			break;
			case State.MenuTweenIn:
			{
				//	If the animation is over, go into the idle
				if(currentState.normalizedTime >= 1.0f)
					SetState(State.MenuIdle);
			}
			break;
			case State.MenuIdle:
			{
				if(!HasFocus())
					return;

				//	Update Controller Navigation
				_controllerNavigation.Update();

				//	Check for confirm input
				if(InputManager._instance.GetActionDown(InputManager.Action.Confirm))
					OnConfirmButtonClick();
			}
			break;
			case State.MenuTweenOut:
			{
				//	Once this state is over...
				if(currentState.normalizedTime >= 1.0f)
				{
					//	Daily
					if(_selection == Selection.DailyDeath)
					{
						GameState.GameStateBehaviour.Instance.UIGameModel.UpdateCurrentDate();
						UIManager._instance._dailyDeathScreen.ShowFromTitleScreen();
					}
					//	Murder Marathon
					else if(_selection == Selection.MurderMarathon)
					{
						UIManager._instance._murderMarathonScreen.Show();
					}
					//	Settings
					else if(_selection == Selection.Settings)
					{
						// Settings opens as a popup over this screen, so the menu goes straight
						// back to idle. The button is deselected so it doesn't stay highlighted.
						UIManager._instance.ShowSettingsPopup();
						SetState(State.MenuIdle);
						_settingsButton.OnDeselect(null);
						return;
					}
					//	Play!
					else
					{
						UIManager._instance._episodeSelectScreen.Show();
					}
				}
			}
			break;
		}
	}

	private void OnConfirmButtonClick()
	{
		//	Make sure it has focus.
		if(!HasFocus())
			return;

		//	Execute the button's onClick
		Button button = _controllerNavigation.Selection as Button;
		// A selected control that isn't a Button has nothing to invoke.
		if(button == null)
			return;

		button.onClick.Invoke();
	}

	/// <summary>
	/// Every menu button goes through this gate, so clicks during tweens, the press-start prompt or
	/// the reward crate are ignored.
	/// </summary>
	private bool CanProgress()
	{
		//	Only if we're in the idle!
		if(_state != State.MenuIdle)
			return false;

		return true;
	}

	private void OnMenuButtonClick(Selection selection)
	{
		//	Memorize what was chosen
		_selection = selection;
		//	Button sound
		UIManager.PlayButtonClick();
		//	Do teh tween out
		SetState(State.MenuTweenOut);
	}

	protected override void OnDailyDeathButtonClicked()
	{
		if(!CanProgress())
			return;
		OnMenuButtonClick(Selection.DailyDeath);
	}

	protected override void OnPlayButtonClicked()
	{
		if(!CanProgress())
			return;

		OnMenuButtonClick(Selection.Story);
	}

	protected override void OnMurderMarathonButtonClicked()
	{
		if(!CanProgress())
			return;

		OnMenuButtonClick(Selection.MurderMarathon);
	}

	public void OnSettingsButtonClicked()
	{
		if(!CanProgress())
			return;

		if(UIManager._instance._gearClickIsDebugMenu)
		{
			UIManager._instance._debugPopup.Show();
		}
		else
		{
			OnMenuButtonClick(Selection.Settings);
		}
	}

	public void OnQuitButtonClicked()
	{
		if(!CanProgress())
			return;

		UIManager.PlayButtonClick();
		Application.Quit();
	}

	protected override void OnMaskButtonClicked()
	{
		// The base handler runs on every press, even when the menu isn't idle. Only the sound,
		// glow and count below are gated.
		base.OnMaskButtonClicked();

		if(!CanProgress())
			return;

		AudioManagerBehaviour.Instance.PlayUiSound(_kikikimamama);
		_animator.SetTrigger(_animParam_EyesGlow);

		//	Report button click
		_maskPressCount++;
		// Fires only when the count equals 13 exactly, so further presses don't report again.
		if(_maskPressCount == 13)
		{
			if(	GameState.GameStateBehaviour.Instance != null )
			{
				GameState.GameStateBehaviour.Instance.SocialLiaison.ReportUniqueAchievement(Config.AchievementType.ChChChHahHahHah, false);
			}
		}
	}
}
