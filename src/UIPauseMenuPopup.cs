/*
 * Drives a pause popup whose buttons resume, open settings, play a sound or quit, with
 * InputManager actions doing the same. Update reads input only while HasFocus holds: this popup is
 * enabled and the controller-disconnect, generic and settings popups are not. Quitting starts a
 * blood transition on UIManager, and its callback closes the popup and leaves the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseMenuPopup : UIPopup {
	public ControllerNavigation _controllerNavigation;

	public Button _continueButton;
	public Button _settingsButton;
	public Button _soundboardButton;
	public Button _quitButton;

	public AudioClip _kikikimamama;

	void Awake() {
		_continueButton.onClick.AddListener(OnContinueButtonClick);
		_settingsButton.onClick.AddListener(OnSettingsButtonClick);
		_soundboardButton.onClick.AddListener(OnSoundboardButtonClick);
		_quitButton.onClick.AddListener(OnQuitButtonClick);
	}

	protected override void OnEnable() {
		base.OnEnable();
		_controllerNavigation.HighlightSelected();
	}

	void Update() {
		if(HasFocus()) {
			_controllerNavigation.Update();

			// Each handler checks HasFocus again, so an earlier action in the same frame that
			// changes which popups are enabled is seen by the later checks.
			if(InputManager._instance.GetActionDown(InputManager.Action.Gameplay_Pause)) {
				OnPauseButtonClick();
			}
			if(InputManager._instance.GetActionDown(InputManager.Action.Cancel)) {
				OnCancel();
			}
			if(InputManager._instance.GetActionDown(InputManager.Action.Confirm)) {
				OnConfirm();
			}
			if(InputManager._instance.GetActionDown(InputManager.Action.Navigate_Up)) {
				OnNavigateUp();
			}
			if(InputManager._instance.GetActionDown(InputManager.Action.Navigate_Down)) {
				OnNavigateDown();
			}
		}
	}

	bool HasFocus() {
		if(!IsEnabled()) {
			return false;
		}
		if(UIManager._instance._controllerDisconnectPopup.IsEnabled()) {
			return false;
		}
		if(UIManager._instance._genericPopup.IsEnabled()){
			return false;
		}
		if(UIManager._instance._settingsPopup.IsEnabled()) {
			return false;
		}
		return true;
	}

	void OnPauseButtonClick() {
		if(!HasFocus()) {
			return;
		}

		OnContinueButtonClick();
	}

	void OnCancel() {
		if(!HasFocus()) {
			return;
		}

		OnContinueButtonClick();
	}

	void OnConfirm() {
		if(!HasFocus()) {
			return;
		}

		// Only Button selections are clicked; any other selectable, or none, is ignored.
		Button button = _controllerNavigation.Selection as Button;
		if(button == null) {
			return;
		}
		button.onClick.Invoke();
	}

	void OnNavigateUp() {
		if(!HasFocus()) {
			return;
		}
		
	}

	void OnNavigateDown() {
		if(!HasFocus()) {
			return;
		}
		
	}

	public void OnContinueButtonClick() {
		UIManager.PlayButtonClick();
		Close();
	}

	public void OnSettingsButtonClick() {
		UIManager.PlayButtonClick();
		UIManager._instance.ShowSettingsPopup();
	}

	public void OnSoundboardButtonClick() {
		// Unlike the other buttons, this plays only its own clip, without the shared click sound.
		AudioManagerBehaviour.Instance.PlayUiSound(_kikikimamama);
	}

	public void OnQuitButtonClick() {
		// Returns while the intro screen or the transition is already showing, so repeated presses
		// don't start a second transition.
		if(UIManager._instance._levelIntroScreen.isActiveAndEnabled || UIManager._instance._bloodTransitionCharacterSelectToLevelIntroNoText.isActiveAndEnabled) {
			return;
		}

		F13TutorialManager.MaybeSkipTutorial();
		UIManager.PlayButtonClick();
		UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntroNoText(OnBloodTransitionTrigger);
	}

	/// <summary>
	/// Runs when the transition calls back, hiding this popup before leaving the level.
	/// </summary>
	void OnBloodTransitionTrigger() {
		Close();
		GameState.GameStateBehaviour.Instance.LevelRunner.Leave();
	}

	void Close() {
		Hide();
	}	
}
