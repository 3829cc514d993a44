/*
 * Runs the settings popup. Initialize wires each button once, builds the page list in the order
 * video, audio, game, and opens on the audio page. OnShow and DoLocalization copy the current
 * values from GameStateBehaviour's settings into the prebuilt list items through
 * InitializeSettingsItem. That method chooses how to fill each item from the setting's Type and
 * generic argument. While the popup has focus, Update forwards the controller's cancel and
 * tab-left/right actions. Back and the gear apply the settings and hide the popup, and they report
 * a language change against the language captured in OnShow.
 */
using UnityEngine;
using UnityEngine.UI;
using GameState;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using System;
using Rewired;
using GameSettings = GameState.GameSettings;
using GameState.GameSettings;

public class UISettingsPopup : UIPopup, ILocalizable
{
	public ControllerNavigation _videoControllerNavigation;
	public ControllerNavigation _audioControllerNavigation;
	public ControllerNavigation _gameControllerNavigation;

	public Image _background;
	public Button _settingsGear;
	public Button _achievementsButton;
	public TextMeshProUGUI _achievementsText;
	public Button _leaderboardsButton;
	public Button _restorePurchasesButton;
	public Button _resetProgressButton;
	public Button _bonusCodeButton;
	public Button _bonusCodePopup_EnterButton;
	public Button _bonusCodePopup_CancelButton;
	public Button _backButton;
	public Button _bonusCodeClickGuardButton;
	public Button _creditsButton;
	public TMP_InputField _bonusCodeInputField;
	public GameObject _comboBoxListItemPrefab;
	public GameObject _sliderListItemPrefab;
	public GameObject _toggleListItemPrefab;
	public GameObject _goreToggleListItemPrefab;
	public GameObject _scrollRectContentRoot;
	public GameObject _bonusCodePopup;

	public Color _bonusCode_EnterButtonText_EnabledColor;
	public Color _bonusCode_EnterButtonText_DisabledColor;
	public TextMeshProUGUI _bonusCode_EnterButtonText;

	public Animator _animator;
	public string _animState_Waiting = "Waiting";

	public Color _selectedTab_Background;
	public Color _unselectedTab_Background;
	public Color _selectedTab_Icon;
	public Color _unselectedTab_Icon;
	public Button _audioTabButton;
	public Button _videoTabButton;
	public Button _gameTabButton;
	public GameObject _audioPage;
	public GameObject _videoPage;
	public GameObject _gamePage;
	public Image _audioTabButtonBackgroundImage;
	public Image _videoTabButtonBackgroundImage;
	public Image _gameTabButtonBackgroundImage;
	public Image _audioTabButtonIconImage;
	public Image _videoTabButtonIconImage;
	public Image _gameTabButtonIconImage;
	/// <summary>
	/// The order of pages here fixes what _selectedTabIndex means: 0 is video, 1 is audio and 2 is
	/// game. The tab button handlers hard-code these numbers.
	/// </summary>
	private List<GameObject> _tabs = new List<GameObject>();

	public UISettingsSliderListItem _musicSlider;
	public UISettingsSliderListItem _sfxSlider;
	public UISettingsComboBoxListItem _languageComboBox;
	public UISettingsToggleListItem _subtitlesToggle;
	public UISettingsToggleListItem _hapticsToggle;
	public UISettingsToggleListItem _shadowsToggle;
	public UISettingsToggleListItem _colorsToggle;
	public UISettingsGoreToggleListItem _goreToggle;
	public UISettingsComboBoxListItem _fpsComboBox;
	public UISettingsToggleListItem _cloudSyncToggle;

	public UISettingsComboBoxListItemResolution _resolutionComboBox;
	public UISettingsComboBoxListItem _gfxQualityComboBox;
	public UISettingsToggleListItem _windowedModeToggle;
	public UISettingsToggleListItem _vSyncToggle;

	public string _achievementsLocId;
	public string _gameCentersLocId;

	/// <summary>
	/// Holds the language as it was when the popup opened, so OnComplete can tell whether it
	/// changed during this visit.
	/// </summary>
	private string _language;

	private UISettingsSliderListItem _pendingSliderOnValueChanged;

	/// <summary>
	/// An index into _tabs. OnTabLeft and OnTabRight clamp it to the range 0 to _tabs.Count - 1.
	/// </summary>
	private int _selectedTabIndex;

	public override void Initialize()
	{
		_settingsGear.onClick.AddListener(OnSettingsGearButtonClick);
		_achievementsButton.onClick.AddListener(OnAchievementsButtonClick);
		_leaderboardsButton.onClick.AddListener(OnLeaderboardsButtonClick);
		_restorePurchasesButton.onClick.AddListener(OnRestorePurchasesButtonClick);
		_resetProgressButton.onClick.AddListener(OnResetProgressButtonClick);
		_bonusCodeButton.onClick.AddListener(OnBonusCodeButtonClick);
		_bonusCodePopup_EnterButton.onClick.AddListener(OnBonusCodePopup_EnterButtonClick);
		_bonusCodePopup_CancelButton.onClick.AddListener(OnBonusCodePopup_CancelButtonClick);
		_backButton.onClick.AddListener(OnBackButtonClick);
		_bonusCodeClickGuardButton.onClick.AddListener(OnBonusCodeClickGuardButtonClick);
		_creditsButton.onClick.AddListener(OnCreditsButtonClick);
		_bonusCodeInputField.onValueChanged.AddListener(OnBonusCodeInputFieldChanged);

		_audioTabButton.onClick.AddListener(OnAudioTabButtonClick);
		_videoTabButton.onClick.AddListener(OnVideoTabButtonClick);
		_gameTabButton.onClick.AddListener(OnGameTabButtonClick);

		_bonusCodePopup.SetActive(false);

		_tabs.Add(_videoPage);
		_tabs.Add(_audioPage);
		_tabs.Add(_gamePage);

		_audioPage.SetActive(false);
		_videoPage.SetActive(false);
		_gamePage.SetActive(false);

		// Index 1 is the audio page. RefreshTabs turns off every page again, reactivates only
		// _tabs[1] and colours the tab buttons to match.
		_selectedTabIndex = 1;
		_audioPage.SetActive(true);
		RefreshTabs();

		// DoLocalization also fills all the settings items, so the items are populated here once
		// and again on each OnShow.
		DoLocalization();

		// The restore-purchases button is hidden even though its listener was wired above.
		_restorePurchasesButton.gameObject.SetActive(false);
	}

	public override void OnShow()
	{
		base.OnShow();

		InitializeSettingsItems();

		// These buttons depend on the cloud service, so they are disabled whenever
		// GameStateBehaviour reports it unavailable.
		_achievementsButton.interactable = GameStateBehaviour.Instance.IsCloudAvailable;
		_leaderboardsButton.interactable = GameStateBehaviour.Instance.IsCloudAvailable;
		_restorePurchasesButton.interactable = GameStateBehaviour.Instance.IsCloudAvailable;

		// Unity's implicit bool check skips this when the toggle is unassigned or destroyed.
		if (_cloudSyncToggle)
		{
			_cloudSyncToggle.Interactable = GameStateBehaviour.Instance.IsCloudAvailable;
		}

		_language = LocalizationManager.Instance.GetLanguage();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	private void Update()
	{
		// The generic popup takes all controller input while it is open, so no navigation is
		// processed here.
		if (UIManager._instance._genericPopup.IsEnabled())
		{
			return;
		}

		UpdateControllerNavigation();
	}

	private void UpdateControllerNavigation()
	{
		if (HasFocus() == false)
		{
			return;
		}

		// Cancel and tab switching apply only in button-navigation mode. Mouse clicks on the tab
		// buttons go through their own handlers.
		if (InputManager._instance.IsButtonNavigation() == false)
		{
			return;
		}

		if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
		{
			OnCancel();
		}

		if (InputManager._instance.GetActionDown(InputManager.Action.Navigate_TabLeft))
		{
			OnTabLeft();
		}

		if (InputManager._instance.GetActionDown(InputManager.Action.Navigate_TabRight))
		{
			OnTabRight();
		}
	}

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

		if (IsEnabled() == false)
		{
			return false;
		}

		return true;
	}

	private void OnCancel()
	{
		if (HasFocus() == false)
		{
			return;
		}

		OnBackButtonClick();
	}

	private void OnTabLeft()
	{
		if (HasFocus() == false)
		{
			return;
		}

		// The index is decremented first and then clamped. For example, from 0 it becomes -1, is
		// reset to 0, the failure sound plays and the tabs are not refreshed.
		_selectedTabIndex--;

		if (_selectedTabIndex < 0)
		{
			_selectedTabIndex = 0;

			UIManager.PlayButtonClickFailed();
		}
		else
		{
			UIManager.PlayButtonClick();

			RefreshTabs();
		}
	}

	private void OnTabRight()
	{
		if (HasFocus() == false)
		{
			return;
		}

		_selectedTabIndex++;

		// With three pages, moving right from index 2 gives 3, which is clamped back to 2 with the
		// failure sound and no refresh.
		if (_selectedTabIndex >= _tabs.Count)
		{
			_selectedTabIndex = _tabs.Count - 1;

			UIManager.PlayButtonClickFailed();
		}
		else
		{
			UIManager.PlayButtonClick();

			RefreshTabs();
		}
	}

	private void OnAudioTabButtonClick()
	{
		_selectedTabIndex = 1;

		UIManager.PlayButtonClick();

		RefreshTabs();
	}

	private void OnVideoTabButtonClick()
	{
		_selectedTabIndex = 0;

		UIManager.PlayButtonClick();

		RefreshTabs();
	}

	private void OnGameTabButtonClick()
	{
		_selectedTabIndex = 2;

		UIManager.PlayButtonClick();

		RefreshTabs();
	}

	/// <summary>
	/// Turns every page off and then activates the selected one. Each tab button's background and
	/// icon colours are derived from its page's activeSelf, so the highlight follows the page that
	/// is actually visible.
	/// </summary>
	private void RefreshTabs()
	{
		foreach (GameObject go in _tabs)
		{
			go.SetActive(false);
		}

		_tabs[_selectedTabIndex].SetActive(true);

		_audioTabButtonBackgroundImage.color = (_audioPage.activeSelf == true) ? _selectedTab_Background : _unselectedTab_Background;
		_videoTabButtonBackgroundImage.color = (_videoPage.activeSelf == true) ? _selectedTab_Background : _unselectedTab_Background;
		_gameTabButtonBackgroundImage.color = (_gamePage.activeSelf == true) ? _selectedTab_Background : _unselectedTab_Background;

		_audioTabButtonIconImage.color = (_audioPage.activeSelf == true) ? _selectedTab_Icon : _unselectedTab_Icon;
		_videoTabButtonIconImage.color = (_videoPage.activeSelf == true) ? _selectedTab_Icon : _unselectedTab_Icon;
		_gameTabButtonIconImage.color = (_gamePage.activeSelf == true) ? _selectedTab_Icon : _unselectedTab_Icon;
	}

	/// <summary>
	/// Returns a new instance of the prefab for the given type, or null for any other SettingType.
	/// </summary>
	private GameObject InstanceListItem(GameSettings.SettingType type)
	{
		if (type == GameSettings.SettingType.ComboBox)
		{
			return Instantiate(_comboBoxListItemPrefab);
		}
		else if (type == GameSettings.SettingType.Slider)
		{
			return Instantiate(_sliderListItemPrefab);
		}
		else if (type == GameSettings.SettingType.Toggle)
		{
			return Instantiate(_toggleListItemPrefab);
		}
		else if (type == GameSettings.SettingType.GoreToggle)
		{
			return Instantiate(_goreToggleListItemPrefab);
		}
		return null;
	}

	private void InitializeSettingsItems()
	{
		InitializeSettingsItem(_musicSlider, GameStateBehaviour.Instance.Settings.MusicVolume);
		InitializeSettingsItem(_sfxSlider, GameStateBehaviour.Instance.Settings.SFXVolume);
		InitializeSettingsItem(_languageComboBox, GameStateBehaviour.Instance.Settings.Language);
		InitializeSettingsItem(_subtitlesToggle, GameStateBehaviour.Instance.Settings.SubtitlesOn);
		InitializeSettingsItem(_hapticsToggle, GameStateBehaviour.Instance.Settings.HapticsOn);
		InitializeSettingsItem(_shadowsToggle, GameStateBehaviour.Instance.Settings.ShadowsOn);
		InitializeSettingsItem(_colorsToggle, GameStateBehaviour.Instance.Settings.ColorFiltersOn);
		InitializeSettingsItem(_goreToggle, GameStateBehaviour.Instance.Settings.GoreOn);
		InitializeSettingsItem(_fpsComboBox, GameStateBehaviour.Instance.Settings.FPSLimit);
		InitializeSettingsItem(_cloudSyncToggle, GameStateBehaviour.Instance.Settings.CloudSyncOn);
	}

	/// <summary>
	/// The item passed must be the list-item subclass that matches the setting's Type, because each
	/// branch downcasts it with as and uses it without a null check. The row title is always
	/// translated from the setting's Title_BabelID, and visibility is always set at the end.
	/// </summary>
	private void InitializeSettingsItem(UISettingsListItem uiSettingsListItem, GameSettings.SettingBase setting)
	{
		uiSettingsListItem._title.text = LocalizationManager.Instance.Translate(setting.Title_BabelID);

		if (setting.Type == GameSettings.SettingType.ComboBox)
		{
			// The exact runtime type is compared, so only Setting<string> and Setting<Resolution>
			// fill a combo box. Any other ComboBox setting gets only its title and visibility.
			if (setting.GetType() == typeof(GameSettings.Setting<string>))
			{
				GameSettings.Setting<string> strSetting = (GameSettings.Setting<string>)setting;

				UISettingsComboBoxListItem comboBoxListItem = uiSettingsListItem as UISettingsComboBoxListItem;
				comboBoxListItem.Values = strSetting.Range;
				comboBoxListItem._onChangeAction = strSetting.OnChange;
				comboBoxListItem.SetInitialValue(strSetting.Value);
			}
			else if (setting.GetType() == typeof(GameSettings.Setting<Resolution>))
			{
				GameSettings.Setting<Resolution> resolutionSetting = (GameSettings.Setting<Resolution>)setting;

				UISettingsComboBoxListItemResolution comboBoxListResolutionItem = uiSettingsListItem as UISettingsComboBoxListItemResolution;
				comboBoxListResolutionItem.Values = resolutionSetting.Range;
				comboBoxListResolutionItem._onChangeAction = resolutionSetting.OnChange;
				comboBoxListResolutionItem.SetInitialValue(resolutionSetting.Value);
			}
		}
		else if (setting.Type == GameSettings.SettingType.Slider)
		{
			UISettingsSliderListItem sliderListItem = uiSettingsListItem as UISettingsSliderListItem;

			// Range holds the slider limits, with Range[0] as the minimum and Range[1] as the
			// maximum. The pointer-up callback is handed to the slider's event handler separately
			// from the per-change callback.
			GameSettings.Setting<float> floatSetting = (GameSettings.Setting<float>)setting;

			sliderListItem._slider.value = floatSetting.Value;
			sliderListItem._onChangeAction = floatSetting.OnChange;
			sliderListItem._sliderEventHandler._onPointerUpAction = floatSetting.OnPointerUp;

			sliderListItem._slider.minValue = floatSetting.Range[0];
			sliderListItem._slider.maxValue = floatSetting.Range[1];
		}
		else if (setting.Type == GameSettings.SettingType.Toggle)
		{
			UISettingsToggleListItem toggleListItem = uiSettingsListItem as UISettingsToggleListItem;
			GameSettings.Setting<bool> boolSetting = (GameSettings.Setting<bool>)setting;

			toggleListItem._toggle.isOn = boolSetting.Value;
			// The callback is detached while the stored value is pushed into the item and
			// reattached afterwards. Syncing the display therefore never calls the setting's
			// OnChange.
			toggleListItem._onChangeAction = null;
			toggleListItem.OnValueChanged(boolSetting.Value);
			toggleListItem._onChangeAction = boolSetting.OnChange;
		}
		else if (setting.Type == GameSettings.SettingType.GoreToggle)
		{
			UISettingsGoreToggleListItem toggleListItem = uiSettingsListItem as UISettingsGoreToggleListItem;
			GameSettings.Setting<bool> boolSetting = (GameSettings.Setting<bool>)setting;

			// The gore toggle has no Unity Toggle, so its display is set only through
			// OnValueChanged, with the same detach and reattach of the callback.
			toggleListItem._onChangeAction = null;
			toggleListItem.OnValueChanged(boolSetting.Value);
			toggleListItem._onChangeAction = boolSetting.OnChange;
		}

		// A setting flagged HideInSettingsMenu keeps its values but its row is deactivated.
		uiSettingsListItem.gameObject.SetActive(setting.HideInSettingsMenu == false);
	}

	/// <summary>
	/// Re-syncs only the cloud-sync row through the same path, for use when that setting changes
	/// while the popup is open.
	/// </summary>
	public void RefreshCloudsyncSetting()
	{
		InitializeSettingsItem(_cloudSyncToggle, GameStateBehaviour.Instance.Settings.CloudSyncOn);
	}

	private void OnSettingsGearButtonClick()
	{
		UIManager.PlayButtonClick();

		OnComplete();
	}

	private void OnAchievementsButtonClick()
	{
		UIManager.PlayButtonClick();

		if (GameStateBehaviour.Instance.SocialLiaison.IsConnected)
		{
			GameStateBehaviour.Instance.SocialLiaison.ShowAchievementsUI();
		}
	}

	private void OnLeaderboardsButtonClick()
	{
		UIManager.PlayButtonClick();

		if (GameStateBehaviour.Instance.SocialLiaison.IsConnected)
		{
			GameStateBehaviour.Instance.SocialLiaison.ShowLeaderboardsUI();
		}
	}

	/// <summary>
	/// When purchasing is available, the Waiting animator flag stays on until
	/// RestorePurchasesComplete runs, either from the purchase result or from the timeout.
	/// Otherwise the failure popup is shown straight away.
	/// </summary>
	private void OnRestorePurchasesButtonClick()
	{
		if (GameStateBehaviour.Instance.UIGameModel.InAppPurchasingAvailable)
		{
			UIManager.PlayButtonClick();

			_animator.SetBool(_animState_Waiting, true);

			GameStateBehaviour.Instance.UIGameModel.RestorePurchases(RestorePurchasesComplete, RestorePurchasesTimeout);
		}
		else
		{
			UIManager.PlayButtonClickFailed();

			UIManager._instance._genericPopup.ShowPurchasesRestored(false);
		}
	}

	private void RestorePurchasesComplete(bool success)
	{
		_animator.SetBool(_animState_Waiting, false);

		if (success)
		{
			UIManager._instance._genericPopup.ShowPurchasesRestored(success);
		}
		else
		{
			UIManager._instance._genericPopup.ShowPurchasesRestored(false);
		}
	}

	private void RestorePurchasesTimeout()
	{
		// A timeout is reported as a failed restore, so the waiting animation is always cleared
		// and a result popup is always shown.
		RestorePurchasesComplete(false);
	}

	private void OnResetProgressButtonClick()
	{
		UIManager.PlayButtonClick();

		UIManager._instance._genericPopup.ShowResetProgressConfirmation();
	}

	private void OnBonusCodeButtonClick()
	{
		UIManager.PlayButtonClick();

		_bonusCodePopup.SetActive(true);

		// Enter starts disabled when the code popup opens. Only a change to the input field's text
		// can enable it again.
		OnBonusCodeEnterButtonEnabled(false);
	}

	private void OnBonusCodeEnterButtonEnabled(bool enabled)
	{
		_bonusCodePopup_EnterButton.interactable = enabled;

		_bonusCode_EnterButtonText.color = (enabled == true) ? _bonusCode_EnterButtonText_EnabledColor : _bonusCode_EnterButtonText_DisabledColor;
	}

	private void OnBonusCodePopup_EnterButtonClick()
	{
		// The popup closes only when GameStateBehaviour accepts the code. A rejected code leaves
		// it open with the typed text and plays the failure sound.
		bool codeSuccessful = GameStateBehaviour.Instance.EnterCode(_bonusCodeInputField.text);

		if (codeSuccessful)
		{
			UIManager.PlayButtonClick();

			_bonusCodePopup.SetActive(false);
		}
		else
		{
			UIManager.PlayButtonClickFailed();
		}
	}

	private void OnBonusCodePopup_CancelButtonClick()
	{
		UIManager.PlayButtonClick();

		_bonusCodePopup.SetActive(false);
	}

	private void OnBackButtonClick()
	{
		UIManager.PlayButtonClick();

		OnComplete();
	}

	/// <summary>
	/// Closes the bonus-code popup in the same way as Cancel.
	/// </summary>
	private void OnBonusCodeClickGuardButtonClick()
	{
		UIManager.PlayButtonClick();

		_bonusCodePopup.SetActive(false);
	}

	private void OnCreditsButtonClick()
	{
		// Clicks are ignored, without any sound, while the credits popup is already showing.
		if (UIManager._instance._creditsPopup.IsEnabled())
		{
			return;
		}

		UIManager.PlayButtonClick();

		UIManager._instance._creditsPopup.Show();
	}

	private void OnBonusCodeInputFieldChanged(string value)
	{
		// Any non-empty text enables Enter, including text made only of spaces.
		OnBonusCodeEnterButtonEnabled(value != string.Empty);
	}

	/// <summary>
	/// Settings are applied before the popup hides. The analytics event is sent only when the
	/// current language differs from the one captured in OnShow.
	/// </summary>
	private void OnComplete()
	{
		GameStateBehaviour.Instance.Settings.Apply();

		Hide();

		if (_language != LocalizationManager.Instance.GetLanguage())
		{
			GameStateBehaviour.Instance.Analytics.LanguageChanged(false);
		}
	}

	/// <summary>
	/// The settings items are re-filled here so their titles are translated again in the new
	/// language along with the achievements label.
	/// </summary>
	public void DoLocalization()
	{
		_achievementsText.text = LocalizationManager.Instance.Translate(_achievementsLocId);

		InitializeSettingsItems();
	}

}
