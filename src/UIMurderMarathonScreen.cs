using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Endless-mode stats screen; Confirm starts the mode and Cancel returns to the title screen.
/// </summary>
public class UIMurderMarathonScreen : UIScreen
{
	public GameObject _bloodLustMeterPrefab;
	public Transform _bloodLustMeterRoot;
	public TextMeshProUGUI _bloodlustLevelValue;
	private UIBloodLustMeter _bloodLustMeter;

	public TextMeshProUGUI _bestStreakValue;
	public TextMeshProUGUI _timesPlayedValue;
	public TextMeshProUGUI _overallKillsValue;

	public override void Initialize()
	{
		SpawnBloodLustMeter();
	}

	protected override void OnEnable()
	{
		// The stats are refreshed every time the screen is shown. This needs Initialize to have
		// created the meter first.
		base.OnEnable();
		UIManager._instance._onFrontendBackButtonClickEvent += OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent += OnFrontendPlayButtonClick;

		_bloodLustMeter._level = GameState.GameStateBehaviour.Instance.UIGameModel.CurrentBloodlustLevel;
		_bloodLustMeter._value = GameState.GameStateBehaviour.Instance.UIGameModel.NormalizedBloodlustFillAmount;
		_bloodlustLevelValue.text = _bloodLustMeter._level.ToString();
		_bestStreakValue.text = GameState.GameStateBehaviour.Instance.UIGameModel.MurderMarathonHighestKillCount.ToString();
		_timesPlayedValue.text = GameState.GameStateBehaviour.Instance.UIGameModel.MurderMarathonTimesPlayed.ToString();
		_overallKillsValue.text = GameState.GameStateBehaviour.Instance.UIGameModel.MurderMarathonTotalKills.ToString();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Unsubscribing here keeps handlers from being added twice when the screen is shown again.
		UIManager._instance._onFrontendBackButtonClickEvent -= OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent -= OnFrontendPlayButtonClick;
	}

	/// <summary>
	/// Confirm and Cancel are ignored while one of these popups is over the screen.
	/// </summary>
	private bool HasFocus()
	{
		if (!IsEnabled())
		{
			return false;
		}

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

		return true;
	}

	private void Update()
	{
		if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
		{
			OnConfirm();
		}

		if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
		{
			OnCancel();
		}
	}

	private void OnConfirm()
	{
		if (!HasFocus())
		{
			return;
		}

		OnFrontendPlayButtonClick();
	}

	private void OnCancel()
	{
		if (!HasFocus())
		{
			return;
		}

		OnFrontendBackButtonClick();
	}

	private void SpawnBloodLustMeter()
	{
		GameObject bloodLustMeter = GameObject.Instantiate(_bloodLustMeterPrefab);
		// SetParent keeps the world pose, so the local transform is reset to sit at the root.
		bloodLustMeter.transform.SetParent(_bloodLustMeterRoot.transform);
		bloodLustMeter.transform.localPosition = Vector3.zero;
		bloodLustMeter.transform.localRotation = Quaternion.identity;
		bloodLustMeter.transform.localScale = Vector3.one;

		_bloodLustMeter = bloodLustMeter.GetComponent<UIBloodLustMeter>();
		_bloodLustMeter._rankText.gameObject.SetActive(false);
	}

	public void OnFrontendBackButtonClick()
	{
		// Input is dropped while the blood transition plays.
		if (UIManager._instance.IsBloodTransitionActive())
		{
			return;
		}

		UIManager.PlayButtonClick();
		UIManager._instance._titleScreen.Show();
		UIManager._instance._frontendMusic.Show();

		AudioManagerBehaviour.Instance.FadeOutFinalKillMusic(0.5f);
	}

	private void ShowRatingSelectPopup()
	{
		UIManager._instance.ShowRatingSelectPopup(OnRatingSelectChoice);
	}

	private void OnRatingSelectChoice(bool showGore)
	{
		// The mode starts whichever rating the player chooses.
		Play();
	}

	public void OnFrontendPlayButtonClick()
	{
		if (UIManager._instance.IsBloodTransitionActive())
		{
			return;
		}

		UIManager.PlayButtonClick();

		if (UIManager._instance.ShouldShowRatingsSelect())
		{
			ShowRatingSelectPopup();
		}
		else
		{
			Play();
		}
	}

	private void Play()
	{
		UIManager._instance.StartMurderMarathon();
		UIManager._instance._frontendMusic.Hide();
	}
}
