/*
 * Central controller for the game's menus, HUD and popups, reachable through the static _instance.
 * Initialize spawns the settings and title prefabs and registers every popup with its PopupType.
 * It then initializes the popups, hides them unless debugging, wires the shared frontend buttons,
 * cloud-load and controller events, and finally shows the frontend and activates the object. Each
 * frame Update drives animators, the frame-rate cap, cursor, camera mask, input action set and the
 * level runner's pause state from which popups are open, and LateUpdate forwards UIUpdate to every
 * registered popup. Level flows such as restart, murder marathon and daily death run behind a
 * blood transition whose single pending callback fires once when the transition completes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using AnalyticsClient;
using Config;
using GameState;
using GameState.Levels;
using GameState.UIModels;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Victims;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a popup instance with the PopupType that Initialize stamps onto it before calling its
	/// Initialize.
	/// </summary>
	public class PopupInitializer
	{
		public UIPopup _popup;

		public PopupType _popupType;

		public PopupInitializer(UIPopup popup, PopupType type)
		{
			_popup = popup;
			_popupType = type;
		}
	}

	public delegate void OnButtonClickEvent();

	public delegate void OnTransitionCompleteEvent();

	public delegate void OnWeaponChangedEvent();

	public enum PopupType
	{
		NotSet = 0,
		BloodyTransition = 1,
		BonusScreen = 2,
		BuyWeaponPacksPopup = 3,
		CharacterSelectScreen = 4,
		CinematicOverlayPopup = 5,
		ControllerDisconnectPopup = 6,
		CreditsPopup = 7,
		DailyDeathScreen = 8,
		DebugPopup = 9,
		EndGamePopup = 10,
		EpisodeSelectScreen = 11,
		FrontendMusic = 12,
		GameOverPopup = 13,
		GenericPopup = 14,
		HudScreen = 15,
		LevelIntroScreen = 16,
		LevelSelectScreen = 17,
		MotherMessagePopup = 18,
		MotherMessageSkipLevelControllerPopup = 19,
		MurderMarathonScreen = 20,
		PauseMenuPopup = 21,
		RatingSelectPopup = 22,
		RewardRevealPopup = 23,
		SettingsPopup = 24,
		StorePopup = 25,
		TitleScreen = 26,
		WaitingIconPopup = 27,
		WeaponSelectPopup = 28
	}

	/// <summary>
	/// When set, Initialize leaves every registered popup visible instead of hiding them.
	/// </summary>
	public bool _debug;

	/// <summary>
	/// Singleton reference assigned in Awake; the static sound helpers and several callbacks reach
	/// the manager through it.
	/// </summary>
	public static UIManager _instance;

	public Camera _camera;

	public Canvas _canvas;

	public CanvasScaler _canvasScaler;

	public GameObject _sharedTopBar;

	public GameObject _sharedBottomBar;

	public Button _frontendBackButton;

	public Button _frontendPayToUnlockButton;

	public Button _frontendPlayButton;

	public Button _settingGear;

	public TextMeshProUGUI _frontendPayToUnlockText;

	public TextMeshProUGUI _frontendPayToUnlockShadowText;

	public TextMeshProUGUI _fps;

	public UIBloodTransition _bloodTransitionCharacterSelectToLevelIntroNoText;

	public UIBodyCount _bodyCount;

	public UIBonusKillScreen _bonusScreen;

	public UIBuyWeaponPacksPopup _buyWeaponPacksPopup;

	public UICharacterSelectScreen _characterSelectScreen;

	public UICinematicOverlayPopup _cinematicOverlayPopup;

	public UIControllerDisconnectPopup _controllerDisconnectPopup;

	public UICreditsPopup _creditsPopup;

	public UIDailyDeathScreen _dailyDeathScreen;

	public UIDebugPopup _debugPopup;

	public UIEndGamePopup _endGamePopup;

	public UIEpisodeSelectScreen _episodeSelectScreen;

	public UIGameOverPopup _gameOverPopup;

	public UIGenericPopup _genericPopup;

	public UIFrontendMusic _frontendMusic;

	public UIHUDScreen _hudScreen;

	public UILevelIntroScreen _levelIntroScreen;

	public UILevelSelectScreen _levelSelectScreen;

	public UIMotherMessagePopup _motherMessagePopup;

	public UIMotherMessageSkipLevelController _motherMessageSkipLevelControllerPopup;

	public UIMurderMarathonScreen _murderMarathonScreen;

	public UIPauseMenuPopup _pauseMenuPopup;

	public UIRatingSelectPopup _ratingSelectPopup;

	public UIRewardRevealPopup _rewardRevealPopup;

	public UIStorePopup _storePopup;

	public UIScreen _titleScreen;

	public UIWaitingIconPopup _waitingIconPopup;

	public UIWeaponSelectPopup _weaponSelectPopup;

	/// <summary>
	/// Parent under which SpawnSettingsPopup places the instantiated settings popup.
	/// </summary>
	public GameObject _settingsRoot;

	public GameObject _titleScreenRoot;

	public AudioClip _buttonClick;

	public AudioClip _buttonClickFailed;

	public AudioClip _selectFail;

	public AudioClip _select;

	public AudioClip _swipe;

	/// <summary>
	/// Full-screen image whose alpha FadeUIToBlack and FadeBlackToUI tween between 0 and 1.
	/// </summary>
	public Image _fadeImage;

	public UISettingsPopup _settingsPopup;

	public GameObject _settingsPopupHandHeldPrefab;

	public GameObject _settingsPopupSteamPrefab;

	public GameObject _titleScreenHandHeldPrefab;

	public GameObject _titleScreenSteamPrefab;

	/// <summary>
	/// Screen most recently shown through Show(UIScreen); StartPlay, HideHud and the restart
	/// callback set it back to null.
	/// </summary>
	private UIScreen _activeScreen;

	private UIScreen _previousScreen;

	private LevelUIModel _selectedLevel;

	/// <summary>
	/// Every popup registered in Initialize, in registration order; LateUpdate walks this list to
	/// call UIUpdate.
	/// </summary>
	private List<PopupInitializer> _uiPopups = new List<PopupInitializer>();

	public StandaloneInputModule _standaloneInputModule;

	/// <summary>
	/// When set, the settings gear opens the debug popup instead of the pause menu or settings.
	/// </summary>
	public bool _gearClickIsDebugMenu;

	/// <summary>
	/// Single pending callback for the running blood transition; starting another transition before
	/// it fires replaces it.
	/// </summary>
	private OnTransitionCompleteEvent _onBloodOnScreenEvent;

	/// <summary>
	/// Set by GetNextTouchDown after it reports a press, and cleared by MaybeTriggerTouchUp once no
	/// touch or new mouse press is seen.
	/// </summary>
	private bool _waitForTouchUp;

	/// <summary>
	/// Focus and pause flags from the application callbacks; UpdateAnimators only runs while
	/// focused and not paused.
	/// </summary>
	private bool _hasFocus;

	private bool _pauseStatus;

	/// <summary>
	/// Camera layer masks built in Initialize: the cutscene mask holds only the BloodTransition and
	/// CutsceneUI layers, and the normal mask adds UI, UICharacter and UIWeapon.
	/// </summary>
	private int _cutsceneMask;

	private int _normalMask;

	public UIScreen ActiveScreen => _activeScreen;

	public UIScreen PreviousScreen => _previousScreen;

	public EpisodeUIModel SelectedEpisode => _episodeSelectScreen.SelectedEpisode;

	/// <summary>
	/// Setting the selected level also pushes it to the level runner, so the runner and this field
	/// stay in step.
	/// </summary>
	public LevelUIModel SelectedLevel
	{
		get
		{
			return _selectedLevel;
		}
		set
		{
			_selectedLevel = value;
			GameStateBehaviour.Instance.LevelRunner.SetLevel(value);
		}
	}

	public static string _bodyCountToken = "<BodyCount>";

	public event OnButtonClickEvent _onFrontendBackButtonClickEvent;

	public event OnButtonClickEvent _onFrontendPayToUnlockButtonClickEvent;

	public event OnButtonClickEvent _onFrontendPlayButtonClickEvent;

	public event OnButtonClickEvent _onSettingsGearButtonClickEvent;

	public event OnWeaponChangedEvent _onWeaponChangedEvent;

	/// <summary>
	/// Deactivating the object here stops Update and LateUpdate from running until Initialize has
	/// registered the popups and reactivates it.
	/// </summary>
	public void Awake()
	{
		_instance = this;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Must run once before the manager is used; it ends by showing the frontend and activating
	/// this object.
	/// </summary>
	public void Initialize()
	{
		using (new ProfileScope())
		{
			// Each mask is the bitwise OR of one bit per named layer, the form Camera.cullingMask
			// expects.
			_cutsceneMask = (1 << LayerMask.NameToLayer("BloodTransition")) | (1 << LayerMask.NameToLayer("CutsceneUI"));
			_normalMask = ((1 << LayerMask.NameToLayer("BloodTransition")) | (1 << LayerMask.NameToLayer("CutsceneUI")) | (1 << LayerMask.NameToLayer("UI")) | (1 << LayerMask.NameToLayer("UICharacter")) | (1 << LayerMask.NameToLayer("UIWeapon")));
			_hasFocus = true;
			_pauseStatus = false;
			// Spawning comes first because it replaces _settingsPopup and _titleScreen with the
			// new instances, which must be the ones added to _uiPopups below.
			SpawnSettingsPopup();
			SpawnTitleScreenPrefab();
			_uiPopups.Add(new PopupInitializer(_bloodTransitionCharacterSelectToLevelIntroNoText, PopupType.BloodyTransition));
			_uiPopups.Add(new PopupInitializer(_bonusScreen, PopupType.BonusScreen));
			_uiPopups.Add(new PopupInitializer(_buyWeaponPacksPopup, PopupType.BuyWeaponPacksPopup));
			_uiPopups.Add(new PopupInitializer(_characterSelectScreen, PopupType.CharacterSelectScreen));
			_uiPopups.Add(new PopupInitializer(_cinematicOverlayPopup, PopupType.CinematicOverlayPopup));
			_uiPopups.Add(new PopupInitializer(_controllerDisconnectPopup, PopupType.ControllerDisconnectPopup));
			_uiPopups.Add(new PopupInitializer(_creditsPopup, PopupType.CreditsPopup));
			_uiPopups.Add(new PopupInitializer(_dailyDeathScreen, PopupType.DailyDeathScreen));
			_uiPopups.Add(new PopupInitializer(_debugPopup, PopupType.DebugPopup));
			_uiPopups.Add(new PopupInitializer(_endGamePopup, PopupType.EndGamePopup));
			_uiPopups.Add(new PopupInitializer(_episodeSelectScreen, PopupType.EpisodeSelectScreen));
			_uiPopups.Add(new PopupInitializer(_frontendMusic, PopupType.FrontendMusic));
			_uiPopups.Add(new PopupInitializer(_gameOverPopup, PopupType.GameOverPopup));
			_uiPopups.Add(new PopupInitializer(_genericPopup, PopupType.GenericPopup));
			_uiPopups.Add(new PopupInitializer(_hudScreen, PopupType.HudScreen));
			_uiPopups.Add(new PopupInitializer(_levelIntroScreen, PopupType.LevelIntroScreen));
			_uiPopups.Add(new PopupInitializer(_levelSelectScreen, PopupType.LevelSelectScreen));
			_uiPopups.Add(new PopupInitializer(_motherMessagePopup, PopupType.MotherMessagePopup));
			_uiPopups.Add(new PopupInitializer(_motherMessageSkipLevelControllerPopup, PopupType.MotherMessageSkipLevelControllerPopup));
			_uiPopups.Add(new PopupInitializer(_murderMarathonScreen, PopupType.MurderMarathonScreen));
			_uiPopups.Add(new PopupInitializer(_pauseMenuPopup, PopupType.PauseMenuPopup));
			_uiPopups.Add(new PopupInitializer(_ratingSelectPopup, PopupType.RatingSelectPopup));
			_uiPopups.Add(new PopupInitializer(_rewardRevealPopup, PopupType.RewardRevealPopup));
			_uiPopups.Add(new PopupInitializer(_settingsPopup, PopupType.SettingsPopup));
			_uiPopups.Add(new PopupInitializer(_storePopup, PopupType.StorePopup));
			_uiPopups.Add(new PopupInitializer(_titleScreen, PopupType.TitleScreen));
			_uiPopups.Add(new PopupInitializer(_waitingIconPopup, PopupType.WaitingIconPopup));
			_uiPopups.Add(new PopupInitializer(_weaponSelectPopup, PopupType.WeaponSelectPopup));
			// PopupType is assigned before Initialize so each popup knows its type while it sets
			// itself up.
			foreach (PopupInitializer uiPopup in _uiPopups)
			{
				uiPopup._popup.PopupType = uiPopup._popupType;
				uiPopup._popup.Initialize();
			}
			if (!_debug)
			{
				foreach (PopupInitializer uiPopup in _uiPopups)
				{
					uiPopup._popup.Hide();
				}
			}
			// The shared frontend chrome starts hidden; Show(UIScreen) later turns each piece on
			// from the active screen's flags.
			_bodyCount.gameObject.SetActive(false);
			_frontendBackButton.gameObject.SetActive(false);
			_sharedTopBar.SetActive(false);
			_sharedBottomBar.SetActive(false);
			_frontendPayToUnlockButton.gameObject.SetActive(false);
			_frontendPlayButton.gameObject.SetActive(false);
			_settingGear.gameObject.SetActive(false);
			_frontendBackButton.onClick.AddListener(OnFrontendBackButtonClicked);
			_frontendPayToUnlockButton.onClick.AddListener(OnFrontendPayToUnlockButtonClicked);
			_frontendPlayButton.onClick.AddListener(OnFrontendPlayButtonClicked);
			_settingGear.onClick.AddListener(OnSettingsGearButtonClicked);
			// Cloud loading shows the waiting icon at start, hides it when finished, and shows the
			// generic popup's timeout message on timeout.
			StartGameBehaviour.Instance.PersistenceManager.StartCloudLoad += PersistenceManager_StartCloudLoad;
			StartGameBehaviour.Instance.PersistenceManager.CloudLoadTimeout += PersistenceManager_CloudLoadTimeout;
			StartGameBehaviour.Instance.PersistenceManager.FinishCloudLoad += PersistenceManager_Finished;
			ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnected;
			// With purchases disabled, the pay-to-unlock label and its shadow both show the
			// translated "ui_locked" text.
			if (GameStateBehaviour.Instance.DisablePurchaseInterfaces)
			{
				_frontendPayToUnlockText.text = (_frontendPayToUnlockShadowText.text = LocalizationManager.Instance.Translate("ui_locked"));
			}
			// Reapplies the current language, presumably so text on the newly spawned prefabs
			// picks up the locale.
			LocalizationManager.Instance.SetLocale(LocalizationManager.Instance.GetLanguage());
			SetDragThreshold();
			_standaloneInputModule.enabled = true;
		}
		ShowFrontend();
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns the hand-held prefab; the Steam prefab field is not used by this method.
	/// </summary>
	private GameObject GetSettingsPopupPrefab()
	{
		return _settingsPopupHandHeldPrefab;
	}

	private GameObject GetTitleScreenPrefab()
	{
		return _titleScreenHandHeldPrefab;
	}

	/// <summary>
	/// Instantiates the settings prefab under _settingsRoot; a zero sizeDelta makes the rect match
	/// its anchors, and the unit scale undoes any scale picked up on parenting.
	/// </summary>
	private void SpawnSettingsPopup()
	{
		GameObject settingsPopupPrefab = GetSettingsPopupPrefab();
		GameObject settingsPopup = UnityEngine.Object.Instantiate(settingsPopupPrefab);
		settingsPopup.transform.SetParent(_settingsRoot.transform);
		RectTransform rectTransform = settingsPopup.transform as RectTransform;
		rectTransform.sizeDelta = Vector2.zero;
		rectTransform.localScale = Vector3.one;
		Vector3 anchoredPosition3D = rectTransform.anchoredPosition3D;
		// Sets the popup's local z offset to -3100 while keeping its x and y anchored position.
		anchoredPosition3D.z = -3100f;
		rectTransform.anchoredPosition3D = anchoredPosition3D;
		_settingsPopup = settingsPopup.GetComponent<UISettingsPopup>();
	}

	/// <summary>
	/// Same placement as SpawnSettingsPopup but under _titleScreenRoot and without the z offset.
	/// </summary>
	private void SpawnTitleScreenPrefab()
	{
		GameObject titleScreenPrefab = GetTitleScreenPrefab();
		GameObject titleScreen = UnityEngine.Object.Instantiate(titleScreenPrefab);
		titleScreen.transform.SetParent(_titleScreenRoot.transform);
		RectTransform rectTransform = titleScreen.transform as RectTransform;
		rectTransform.sizeDelta = Vector2.zero;
		rectTransform.localScale = Vector3.one;
		_titleScreen = titleScreen.GetComponent<UIScreen>();
	}

	/// <summary>
	/// Scales the EventSystem drag threshold by screen density relative to 160 dpi, never lowering
	/// it. Example: threshold 10 at 320 dpi gives 10*320/160 = 20; if Screen.dpi reports 0 the
	/// product is 0 and the threshold stays 10.
	/// </summary>
	private void SetDragThreshold()
	{
		int pixelDragThreshold = EventSystem.current.pixelDragThreshold;
		EventSystem.current.pixelDragThreshold = Mathf.Max(pixelDragThreshold, (int)(pixelDragThreshold * Screen.dpi / 160f));
	}

	public void Start()
	{
	}

	/// <summary>
	/// Converts a screen-pixel delta into reference-resolution units by dividing by a linear blend
	/// of the width and height scale. Example: reference 1920x1080 on a 2560x1080 screen with match
	/// 1 gives scale 1, so the delta is unchanged; with match 0 the scale is 1.333.
	/// </summary>
	public Vector3 UnscaleEventDelta(Vector3 vec)
	{
		Vector2 referenceResolution = _canvasScaler.referenceResolution;
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		float widthScale = screenSize.x / referenceResolution.x;
		float heightScale = screenSize.y / referenceResolution.y;
		float t = _canvasScaler.matchWidthOrHeight;
		float scaleFactor = Mathf.Lerp(widthScale, heightScale, t);
		return vec / scaleFactor;
	}

	/// <summary>
	/// Runs only while focused, not paused and with timeScale not equal to 1 (for example 0 during
	/// a pause), and then manually advances the listed animators.
	/// </summary>
	private void UpdateAnimators()
	{
		if (!_pauseStatus && _hasFocus && !Mathf.Approximately(Time.timeScale, 1f))
		{
			// Unscaled delta, capped at Time.maximumDeltaTime so a long hitch does not jump
			// animations forward.
			float deltaTime = Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);
			if (_episodeSelectScreen.IsEnabled())
			{
				_episodeSelectScreen.SelectedItem._animator.Update(deltaTime);
			}
			if (_characterSelectScreen.IsEnabled())
			{
				_characterSelectScreen.SelectedAlbumCoverItem._animator.Update(deltaTime);
			}
			if (_motherMessagePopup.IsEnabled())
			{
				_motherMessagePopup._animator_Popup.Update(deltaTime);
				_motherMessagePopup._animator_MrsVoorhees.Update(deltaTime);
			}
			if (_rewardRevealPopup.IsEnabled())
			{
				_rewardRevealPopup._animator.Update(deltaTime);
			}
			if (_waitingIconPopup.IsEnabled())
			{
				_waitingIconPopup._animator.Update(deltaTime);
			}
			if (_bonusScreen.IsEnabled())
			{
				_bonusScreen._animator.Update(deltaTime);
			}
			// The blood-lust meter is checked on its own, so it animates even when the bonus
			// screen itself is not enabled.
			if (_bonusScreen._bloodLustMeter.isActiveAndEnabled)
			{
				_bonusScreen._bloodLustMeter._animator.Update(deltaTime);
			}
		}
	}

	/// <summary>
	/// Runs in this fixed order each frame. A popup opened by MaybePauseGameplay is only seen by
	/// MaybeUpdatePauseState on the next frame.
	/// </summary>
	private void Update()
	{
		UpdateAnimators();
		MaybeShowFPS();
		MaybeTriggerTouchUp();
		UpdateCanvasScalar();
		UpdateCullingMask();
		UpdateCursorState();
		MaybeUpdatePauseState();
		UpdateInputActionSet();
		MaybePauseGameplay();
		MaybeRefreshFrameLimiter();
	}

	private void MaybePauseGameplay()
	{
		if (InputManager._instance.GetActionDown(InputManager.Action.Gameplay_Pause))
		{
			OnPauseButtonClick();
		}
	}

	/// <summary>
	/// True if any listed menu or popup is up; the mother message counts only while it is showing a
	/// message.
	/// </summary>
	private bool IsMenuActive()
	{
		if (_titleScreen.IsEnabled() || _bonusScreen.IsEnabled() || _buyWeaponPacksPopup.IsEnabled() || _characterSelectScreen.IsEnabled() || _cinematicOverlayPopup.IsEnabled() || _controllerDisconnectPopup.IsEnabled() || _dailyDeathScreen.IsEnabled() || _episodeSelectScreen.IsEnabled() || _genericPopup.IsEnabled() || _levelIntroScreen.IsEnabled() || _levelSelectScreen.IsEnabled() || _motherMessagePopup.IsShowingMessage() || _motherMessageSkipLevelControllerPopup.IsEnabled() || _murderMarathonScreen.IsEnabled() || _pauseMenuPopup.IsEnabled() || _ratingSelectPopup.IsEnabled() || _rewardRevealPopup.IsEnabled() || _waitingIconPopup.IsEnabled() || _weaponSelectPopup.IsEnabled())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Switches input to the Menus action set while any menu is active and to Gameplay otherwise.
	/// </summary>
	private void UpdateInputActionSet()
	{
		InputManager.ActionSet actionSet = ((!IsMenuActive()) ? InputManager.ActionSet.Gameplay : InputManager.ActionSet.Menus);
		InputManager._instance.SetActionSet(actionSet);
	}

	/// <summary>
	/// Runs after every Update, giving each registered popup a per-frame UIUpdate in registration
	/// order.
	/// </summary>
	private void LateUpdate()
	{
		foreach (PopupInitializer uiPopup in _uiPopups)
		{
			uiPopup._popup.UIUpdate();
		}
	}

	private void MaybeShowFPS()
	{
		if (GameStateBehaviour.Instance != null)
		{
			_fps.gameObject.SetActive(GameStateBehaviour.Instance.ShowFPS);
		}
	}

	/// <summary>
	/// While waiting, the flag stays set as long as any touch is down or the mouse button was
	/// pressed this frame; otherwise it clears and GetNextTouchDown can report again.
	/// </summary>
	private void MaybeTriggerTouchUp()
	{
		if (_waitForTouchUp)
		{
			_waitForTouchUp = Input.touchCount > 0 || Input.GetMouseButtonDown(0);
		}
	}

	/// <summary>
	/// Matches height when the canvas is more than twice as wide as tall, otherwise width. Example:
	/// 2400x1080 gives 1200 &gt; 1080, so height; 1920x1080 gives 960, so width.
	/// </summary>
	private void UpdateCanvasScalar()
	{
		bool matchHeight = _canvas.pixelRect.width / 2f > _canvas.pixelRect.height;
		_canvasScaler.matchWidthOrHeight = (matchHeight ? 1 : 0);
	}

	/// <summary>
	/// During a cutscene the camera renders only the blood-transition and cutscene UI layers.
	/// </summary>
	private void UpdateCullingMask()
	{
		_camera.cullingMask = ((!IsCutsceneRunning()) ? _normalMask : _cutsceneMask);
	}

	/// <summary>
	/// The cursor shows when the app is unfocused or input is in mouse mode; when hidden, hover
	/// states are cleared so highlights under the mouse do not linger.
	/// </summary>
	private void UpdateCursorState()
	{
		Cursor.visible = !Application.isFocused || InputManager._instance.GetInputMode() == InputManager.InputMode.Mouse;
		if (!Cursor.visible)
		{
			ClearPointerMess();
		}
	}

	/// <summary>
	/// Raycasts the UI at the mouse position and sends OnPointerExit to each hit Button, or to the
	/// Button on the hit object's direct parent if the hit object has none.
	/// </summary>
	public void ClearPointerMess()
	{
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.mousePosition;
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, raycastResults);
		if (raycastResults.Count <= 0)
		{
			return;
		}
		foreach (RaycastResult item in raycastResults)
		{
			GameObject hitObject = item.gameObject;
			if (hitObject.GetComponent<Button>())
			{
				hitObject.GetComponent<Button>().OnPointerExit(pointerEventData);
				continue;
			}
			hitObject = hitObject.transform.parent.gameObject;
			if (hitObject.GetComponent<Button>())
			{
				hitObject.GetComponent<Button>().OnPointerExit(pointerEventData);
			}
		}
	}

	/// <summary>
	/// 60 fps for the listed animated screens and the blood transition, otherwise 30.
	/// </summary>
	private int GetTargetFrameRateForScreen()
	{
		if (_episodeSelectScreen.IsEnabled() || _characterSelectScreen.IsEnabled() || _levelIntroScreen.isActiveAndEnabled || _bloodTransitionCharacterSelectToLevelIntroNoText.isActiveAndEnabled || _bonusScreen.IsEnabled())
		{
			return 60;
		}
		return 30;
	}

	/// <summary>
	/// 60 fps while the player exists and is moving, otherwise 30.
	/// </summary>
	private int GetTargetFrameRateForGameplay()
	{
		if (MapBehaviour.Instance && MapBehaviour.Instance.Player && MapBehaviour.Instance.Player.IsInMotion)
		{
			return 60;
		}
		return 30;
	}

	/// <summary>
	/// Only acts when the FPS limit setting is the string "60"; the target is the higher of the
	/// screen and gameplay rates, so either one needing 60 wins.
	/// </summary>
	private void MaybeRefreshFrameLimiter()
	{
		if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.Settings.FPSLimit.Value == "60")
		{
			int targetFrameRateForScreen = GetTargetFrameRateForScreen();
			int targetFrameRateForGameplay = GetTargetFrameRateForGameplay();
			Application.targetFrameRate = Mathf.Max(targetFrameRateForScreen, targetFrameRateForGameplay);
		}
	}

	/// <summary>
	/// Only moves InPlay to Paused and Paused back to InPlay; a level in any other state is left
	/// alone.
	/// </summary>
	private void MaybeUpdatePauseState()
	{
		if (GameStateBehaviour.Instance == null || GameStateBehaviour.Instance.LevelRunner == null)
		{
			return;
		}
		bool shouldPause = ShouldPause();
		if (GameStateBehaviour.Instance.LevelRunner.State == LevelState.InPlay && shouldPause)
		{
			GameStateBehaviour.Instance.LevelRunner.Pause();
		}
		else if (GameStateBehaviour.Instance.LevelRunner.State == LevelState.Paused && !shouldPause)
		{
			GameStateBehaviour.Instance.LevelRunner.Resume();
		}
	}

	public bool ShouldPause()
	{
		return ShouldBlockSliding();
	}

	/// <summary>
	/// True if any blocking popup or an ad is showing; otherwise the answer falls through to
	/// whether a cutscene is running.
	/// </summary>
	public bool ShouldBlockSliding()
	{
		if (!_motherMessagePopup.IsShowingMessage() && !_motherMessageSkipLevelControllerPopup.IsEnabled() && !_weaponSelectPopup.IsEnabled() && !_pauseMenuPopup.IsEnabled() && !_settingsPopup.IsEnabled() && !_gameOverPopup.IsEnabled() && !AdManager.Instance.IsShowing())
		{
			return CinematicManager._instance.IsCutsceneRunning();
		}
		return true;
	}

	/// <summary>
	/// Unlike ShouldBlockSliding, this tolerates a missing CinematicManager and reports false.
	/// </summary>
	public bool IsCutsceneRunning()
	{
		if (CinematicManager._instance)
		{
			return CinematicManager._instance.IsCutsceneRunning();
		}
		return false;
	}

	/// <summary>
	/// Hides the current screen, shows the new one, and records the old one as PreviousScreen. The
	/// shared back arrow, top and bottom bars, pay-to-unlock and play buttons, settings gear and
	/// body count are then set from the new screen's flags.
	/// </summary>
	public void Show(UIScreen screen)
	{
		if (screen == null)
		{
			Debug.LogError("Attempting to show NULL screen");
		}
		_previousScreen = _activeScreen;
		if (_activeScreen)
		{
			_activeScreen.OnHide();
		}
		_activeScreen = screen;
		_activeScreen.OnShow();
		_frontendBackButton.gameObject.SetActive(_activeScreen.showFrontendBackArrow);
		_sharedTopBar.SetActive(_activeScreen.showFrontendBackground);
		_sharedBottomBar.SetActive(_activeScreen.showFrontendBackground);
		_frontendPayToUnlockButton.gameObject.SetActive(_activeScreen.showFrontendPayToUnlockButton);
		_frontendPlayButton.gameObject.SetActive(_activeScreen.showFrontendPlayButton);
		_settingGear.gameObject.SetActive(_activeScreen.showSettingsGear);
		_bodyCount.gameObject.SetActive(_activeScreen.showBodyCount);
	}

	public void Show(UIPopup popup)
	{
		popup.OnShow();
	}

	public void Hide(UIPopup popup)
	{
		popup.OnHide();
	}

	/// <summary>
	/// The frontend button handlers only forward the click to their event, and do nothing if no
	/// listener is attached.
	/// </summary>
	public void OnFrontendBackButtonClicked()
	{
		if (this._onFrontendBackButtonClickEvent != null)
		{
			this._onFrontendBackButtonClickEvent();
		}
	}

	public void OnFrontendPayToUnlockButtonClicked()
	{
		if (this._onFrontendPayToUnlockButtonClickEvent != null)
		{
			this._onFrontendPayToUnlockButtonClickEvent();
		}
	}

	public void OnFrontendPlayButtonClicked()
	{
		if (this._onFrontendPlayButtonClickEvent != null)
		{
			this._onFrontendPlayButtonClickEvent();
		}
	}

	/// <summary>
	/// While a hint is playing the click is refused with the failure sound. The debug path raises
	/// no event; otherwise it opens the pause menu over the HUD or the settings popup elsewhere,
	/// then raises _onSettingsGearButtonClickEvent.
	/// </summary>
	public void OnSettingsGearButtonClicked()
	{
		if (SolutionPlayerBehaviour.Instance && SolutionPlayerBehaviour.Instance.PlayingHint)
		{
			PlayButtonClickFailed();
			return;
		}
		if (this._gearClickIsDebugMenu)
		{
			this._debugPopup.Show();
		}
		else
		{
			Debug.Log("Showing pause menu or settings");
			PlayButtonClick();
			if (this._hudScreen.IsEnabled())
			{
				this._pauseMenuPopup.Show();
			}
			else
			{
				this._settingsPopup.Show();
			}
			if (this._onSettingsGearButtonClickEvent != null)
			{
				this._onSettingsGearButtonClickEvent();
			}
		}
	}

	/// <summary>
	/// Casts a physics ray from the UI camera through the mouse position and logs the collider hit,
	/// returning whether anything was hit.
	/// </summary>
	public bool RaycastThroughUI()
	{
		Ray ray = this._camera.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out var hitInfo))
		{
			Debug.Log("Hit " + hitInfo.collider.name);
			return true;
		}
		Debug.Log("Hit Nothing");
		return false;
	}

	/// <summary>
	/// Starts the level currently selected in the episode select screen's selected episode.
	/// </summary>
	public void StartPlay()
	{
		StartPlay(_episodeSelectScreen.SelectedEpisode.SelectedLevel);
	}

	/// <summary>
	/// Assumes a screen is active; it hides that screen, clears the active screen and all shared
	/// frontend chrome, stops frontend music, then sets the level on the runner and starts it.
	/// </summary>
	public void StartPlay(LevelUIModel level)
	{
		_previousScreen = _activeScreen;
		_activeScreen.OnHide();
		_activeScreen = null;
		_frontendBackButton.gameObject.SetActive(false);
		_sharedTopBar.SetActive(false);
		_sharedBottomBar.SetActive(false);
		_frontendPayToUnlockButton.gameObject.SetActive(false);
		_frontendPlayButton.gameObject.SetActive(false);
		_settingGear.gameObject.SetActive(false);
		_frontendMusic.Hide();
		_bodyCount.gameObject.SetActive(false);
		GameStateBehaviour.Instance.LevelRunner.SetLevel(level);
		GameStateBehaviour.Instance.LevelRunner.StartPlay();
	}

	/// <summary>
	/// The LevelStart game event fires only if the runner is already in play when the HUD appears.
	/// </summary>
	public void ShowHud()
	{
		_hudScreen.Show();
		_motherMessagePopup.Show();
		if (GameStateBehaviour.Instance.LevelRunner.State == LevelState.InPlay)
		{
			GameStateBehaviour.Instance.UIGameModel.PlayingLevel.FireGameEvent(TriggerType.LevelStart);
		}
	}

	/// <summary>
	/// Only acts when the HUD is the active screen, so a call from another screen changes nothing.
	/// </summary>
	public void HideHud()
	{
		if (_activeScreen == _hudScreen)
		{
			_activeScreen = null;
			_motherMessagePopup.Hide();
			_weaponSelectPopup.Hide();
			_hudScreen.OnHide();
		}
	}

	/// <summary>
	/// Shared teardown for leaving gameplay; the mother message is snap-hidden rather than hidden
	/// normally.
	/// </summary>
	private void HideInGameUI()
	{
		_gameOverPopup.Hide();
		_genericPopup.Hide();
		_motherMessagePopup.SnapHide();
		_hudScreen.OnHide();
		_pauseMenuPopup.Hide();
		_settingsPopup.Hide();
		_weaponSelectPopup.Hide();
		_settingGear.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fades both music tracks over the final-kill config's fade time before showing the title
	/// screen and frontend music.
	/// </summary>
	public void ReturnToFrontend()
	{
		HideInGameUI();
		FinalKillConfig finalKillConfig = StartGameBehaviour.Instance.GameConfig.FinalKillConfig;
		AudioManagerBehaviour.Instance.FadeOutMusic(finalKillConfig._musicFadeTime);
		AudioManagerBehaviour.Instance.FadeOutFinalKillMusic(finalKillConfig._musicFadeTime);
		ShowFrontend();
	}

	private void ShowFrontend()
	{
		_frontendMusic.Show();
		_titleScreen.Show();
	}

	/// <summary>
	/// Like ReturnToFrontend but with a fixed 0.5 second fade and landing on episode select.
	/// </summary>
	public void ReturnToEpisodeSelect()
	{
		HideInGameUI();
		AudioManagerBehaviour.Instance.FadeOutMusic(0.5f);
		AudioManagerBehaviour.Instance.FadeOutFinalKillMusic(0.5f);
		_frontendMusic.Show();
		_episodeSelectScreen.Show();
	}

	/// <summary>
	/// Shows the end-episode ad only when no product has been bought and the ad is ready; in that
	/// case the return to episode select happens in OnAdResultCallback, otherwise immediately.
	/// </summary>
	public void PlayAdThenReturnToEpisodeSelect()
	{
		if (!GameStateBehaviour.Instance.UIGameModel.IsAnyProductPurchased() && AdManager.Instance.IsReady(AdManager.Placement.EndEpisode))
		{
			HideInGameUI();
			AudioManagerBehaviour.Instance.FadeOutMusic(0.5f);
			AudioManagerBehaviour.Instance.FadeOutFinalKillMusic(0.5f);
			AdManager.Instance.Show(AdManager.Placement.EndEpisode, OnAdResultCallback);
			GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClientManager.AdType.EndEpisode, AnalyticsClientManager.AdInteractionType.Show);
		}
		else
		{
			ReturnToEpisodeSelect();
		}
	}

	/// <summary>
	/// Failed and Finished are reported as such, and any other status is reported as Skipped;
	/// episode select is shown whatever the result.
	/// </summary>
	private void OnAdResultCallback(AdManager.Status result)
	{
		AnalyticsClientManager.AdInteractionType eventType = AnalyticsClientManager.AdInteractionType.Skipped;
		switch (result)
		{
		case AdManager.Status.Failed:
			eventType = AnalyticsClientManager.AdInteractionType.Failed;
			break;
		case AdManager.Status.Finished:
			eventType = AnalyticsClientManager.AdInteractionType.Finished;
			break;
		}
		GameStateBehaviour.Instance.Analytics.AdInteraction(AnalyticsClientManager.AdType.EndEpisode, eventType);
		ReturnToEpisodeSelect();
	}

	/// <summary>
	/// Brings back the regular music while fading out final-kill music, then restarts the level
	/// behind the blood transition.
	/// </summary>
	public void RestartLevel()
	{
		FinalKillConfig finalKillConfig = StartGameBehaviour.Instance.GameConfig.FinalKillConfig;
		AudioManagerBehaviour.Instance.FadeInMusic(finalKillConfig._musicFadeTime);
		AudioManagerBehaviour.Instance.FadeOutFinalKillMusic(finalKillConfig._musicFadeTime);
		_motherMessagePopup.SnapHide();
		_settingGear.gameObject.SetActive(false);
		StartBloodTransitionCharacterSelectToLevelIntroNoText(OnRestartLevelBloodTransitionComplete);
	}

	/// <summary>
	/// Runs once the transition completes, so the HUD and game-over popup disappear behind it
	/// before the runner restarts.
	/// </summary>
	private void OnRestartLevelBloodTransitionComplete()
	{
		_hudScreen.OnHide();
		_activeScreen = null;
		_gameOverPopup.Hide();
		GameStateBehaviour.Instance.LevelRunner.Restart();
	}

	public void RewindGameplay()
	{
		_instance._gameOverPopup.Hide();
		RewindBehaviour.Instance.OnUndoDown();
	}

	/// <summary>
	/// Both the HUD and the game-over popup are told of the death; the death type is passed to the
	/// game-over popup.
	/// </summary>
	public void OnGameOver(MapBehaviour.DeathType deathType)
	{
		_hudScreen.OnDeath();
		_gameOverPopup.OnDeath(deathType);
	}

	/// <summary>
	/// Winning the episode goes to the frontend and end-game popup. Episodic levels play the next
	/// level behind a transition, using the text intro only when the level has no pre-cinematic;
	/// any other level type returns to the daily death screen.
	/// </summary>
	public void OnBonusKillComplete()
	{
		if (GameStateBehaviour.Instance.LevelRunner.State == LevelState.WonEpisode)
		{
			ReturnToFrontend();
			ShowEndGamePopup();
		}
		else if (GameStateBehaviour.Instance.UIGameModel.PlayingLevel.LevelType == GameState.UIModels.LevelType.Episodic)
		{
			if (!GameStateBehaviour.Instance.UIGameModel.PlayingLevel.HasPreCinematic)
			{
				StartBloodTransitionCharacterSelectToLevelIntro(OnBonusKillBloodTransitionTriggered);
			}
			else
			{
				StartBloodTransitionCharacterSelectToLevelIntroNoText(OnBonusKillBloodTransitionTriggered);
			}
		}
		else
		{
			_dailyDeathScreen.ShowFromEndOFDailyDeathLevel();
		}
	}

	private void OnBonusKillBloodTransitionTriggered()
	{
		_instance.StartPlay();
	}

	/// <summary>
	/// Records the weapon in the game model before notifying listeners, so handlers see the new
	/// weapon.
	/// </summary>
	public void OnWeaponChanged(WeaponUIModel weapon)
	{
		GameStateBehaviour.Instance.UIGameModel.UseWeapon(weapon);
		if (this._onWeaponChangedEvent != null)
		{
			this._onWeaponChangedEvent();
		}
	}

	/// <summary>
	/// Sets the layer on the object and, depth first, on every descendant.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		Transform transform = go.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetLayerRecursively(transform.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// Depth-first, pre-order search that includes the root itself; returns an empty list, never
	/// null, when nothing matches.
	/// </summary>
	public static List<GameObject> FindObjectsWithTagRecursively(GameObject go, string tag)
	{
		List<GameObject> matches = new List<GameObject>();
		Transform transform = go.transform;
		if (transform.tag == tag)
		{
			matches.Add(transform.gameObject);
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			List<GameObject> childMatches = FindObjectsWithTagRecursively(transform.GetChild(i).gameObject, tag);
			if (childMatches != null)
			{
				matches.AddRange(childMatches);
			}
		}
		return matches;
	}

	/// <summary>
	/// The sound helpers all route through PlaySound, which does nothing when no
	/// AudioManagerBehaviour exists; only PlayButtonClick also checks _instance.
	/// </summary>
	public static void PlayButtonClick()
	{
		if (_instance)
		{
			PlaySound(_instance._buttonClick);
		}
	}

	public static void PlayButtonClickFailed()
	{
		PlaySound(_instance._buttonClickFailed);
	}

	public static void PlaySelectFail()
	{
		PlaySound(_instance._selectFail);
	}

	public static void PlaySelect()
	{
		PlaySound(_instance._select);
	}

	public static void PlaySwipe()
	{
		PlaySound(_instance._swipe);
	}

	private static void PlaySound(AudioClip clip)
	{
		if (AudioManagerBehaviour.Instance)
		{
			AudioManagerBehaviour.Instance.PlayUiSound(clip);
		}
	}

	/// <summary>
	/// True while either blood transition object, the no-text one or the level intro screen, is
	/// active in the hierarchy.
	/// </summary>
	public bool IsBloodTransitionActive()
	{
		if (!_bloodTransitionCharacterSelectToLevelIntroNoText.gameObject.activeInHierarchy)
		{
			return _levelIntroScreen.gameObject.activeInHierarchy;
		}
		return true;
	}

	/// <summary>
	/// Both transition starters store the callback and hand the same completion handler to their
	/// transition object, so only the visual differs.
	/// </summary>
	public void StartBloodTransitionCharacterSelectToLevelIntroNoText(OnTransitionCompleteEvent onBloodOnScreenEvent)
	{
		_onBloodOnScreenEvent = onBloodOnScreenEvent;
		_bloodTransitionCharacterSelectToLevelIntroNoText.StartTransition(OnBloodTransitionCompleteStartPlay);
	}

	/// <summary>
	/// Clears the stored callback after calling it so one transition fires it at most once.
	/// </summary>
	private void OnBloodTransitionCompleteStartPlay()
	{
		if (_onBloodOnScreenEvent != null)
		{
			_onBloodOnScreenEvent();
			_onBloodOnScreenEvent = null;
		}
	}

	public void StartBloodTransitionCharacterSelectToLevelIntro(OnTransitionCompleteEvent onBloodOnScreenEvent)
	{
		_onBloodOnScreenEvent = onBloodOnScreenEvent;
		_levelIntroScreen.StartTransition(OnBloodTransitionCompleteStartPlay);
	}

	/// <summary>
	/// Tweens the fade image to opaque black; SetUpdate(true) makes the tween ignore timeScale, so
	/// it still runs while the game is paused.
	/// </summary>
	public void FadeUIToBlack(float seconds, OnTransitionCompleteEvent onTransitionCompleteEvent)
	{
		_fadeImage.gameObject.SetActive(true);
		DOTween.To(() => _fadeImage.color, delegate(Color x)
		{
			_fadeImage.color = x;
		}, new Color(0f, 0f, 0f, 1f), seconds).SetUpdate(true).OnComplete(delegate
		{
			if (onTransitionCompleteEvent != null)
			{
				onTransitionCompleteEvent();
			}
		});
	}

	/// <summary>
	/// Tweens back to transparent and deactivates the image on completion so it no longer covers
	/// the UI.
	/// </summary>
	public void FadeBlackToUI(float seconds, OnTransitionCompleteEvent onTransitionCompleteEvent)
	{
		_fadeImage.gameObject.SetActive(true);
		DOTween.To(() => _fadeImage.color, delegate(Color x)
		{
			_fadeImage.color = x;
		}, new Color(0f, 0f, 0f, 0f), seconds).SetUpdate(true).OnComplete(delegate
		{
			_fadeImage.gameObject.SetActive(false);
			if (onTransitionCompleteEvent != null)
			{
				onTransitionCompleteEvent();
			}
		});
	}

	/// <summary>
	/// Applies the gore choice to settings and then applies the settings.
	/// </summary>
	public void SetRatingSelectValue(bool gore)
	{
		GameStateBehaviour.Instance.Settings.GoreOn.OnChange(gore);
		GameStateBehaviour.Instance.Settings.Apply(false);
	}

	public void ShowRatingSelectPopup(UIRatingSelectPopup.OnGoreChoice callback)
	{
		_ratingSelectPopup.Show(callback);
	}

	public void StartBonusKill(VictimDesign victim)
	{
		_bonusScreen.StartBonusKill(victim);
	}

	/// <summary>
	/// Murder marathon start and end, and the daily death start, each run behind the no-text blood
	/// transition and act in its completion callback.
	/// </summary>
	public void StartMurderMarathon()
	{
		StartBloodTransitionCharacterSelectToLevelIntroNoText(OnStartMurderMarathonBloodTransitionTrigger);
	}

	private void OnStartMurderMarathonBloodTransitionTrigger()
	{
		_bonusScreen.StartMurderMarathon();
	}

	public void EndMurderMarathon()
	{
		StartBloodTransitionCharacterSelectToLevelIntroNoText(OnEndMurderMarathonBloodTransition);
	}

	private void OnEndMurderMarathonBloodTransition()
	{
		_murderMarathonScreen.Show();
	}

	public void ShowCinematicOverlay(bool skippable)
	{
		_cinematicOverlayPopup.Show(skippable);
	}

	public void HideCinematicOverlay()
	{
		_cinematicOverlayPopup.Hide();
	}

	/// <summary>
	/// Edge-triggered: returns true once for a press, then false until MaybeTriggerTouchUp sees the
	/// input released.
	/// </summary>
	public bool GetNextTouchDown()
	{
		if (!_waitForTouchUp && (Input.touchCount > 0 || Input.GetMouseButtonDown(0)))
		{
			_waitForTouchUp = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the rating select when the flag is missing or false.
	/// </summary>
	public bool ShouldShowRatingsSelect()
	{
		bool? seenRatingSelect = GameStateBehaviour.Instance.UIGameModel.GetFlag(GameUIModel.SerializableFlag.HasSeen_RatingSelect.ToString());
		return !seenRatingSelect.HasValue || !seenRatingSelect.Value;
	}

	public void StartDailyDeath()
	{
		StartBloodTransitionCharacterSelectToLevelIntroNoText(OnStartDailyDeathTrigger);
	}

	/// <summary>
	/// Fetches the day's level from the game model and starts it directly, bypassing the episode
	/// selection.
	/// </summary>
	private void OnStartDailyDeathTrigger()
	{
		LevelUIModel dailyDeathLevel = GameStateBehaviour.Instance.UIGameModel.GetDailyDeathLevel();
		GameStateBehaviour.Instance.LevelRunner.SetLevel(dailyDeathLevel);
		_instance.StartPlay(dailyDeathLevel);
	}

	/// <summary>
	/// Clears the HUD, mother message and gear before showing the end-game popup over the frontend.
	/// </summary>
	public void ShowEndGamePopup()
	{
		_hudScreen.OnHide();
		_motherMessagePopup.SnapHide();
		_settingGear.gameObject.SetActive(false);
		_instance._endGamePopup.Show();
	}

	/// <summary>
	/// Losing focus tries to open the pause menu through the same guards as the pause button.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		_hasFocus = hasFocus;
		if (!hasFocus)
		{
			OnPauseButtonClick();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		_pauseStatus = pauseStatus;
	}

	public void ShowWaitingIcon()
	{
		_waitingIconPopup.Show();
	}

	public void HideWaitingIcon()
	{
		_waitingIconPopup.Hide();
	}

	public void ShowSettingsPopup()
	{
		_settingsPopup.Show();
	}

	/// <summary>
	/// Opens the pause menu only when the gear is visible, no blocking popup or title screen is up,
	/// and the player is not in a final kill.
	/// </summary>
	private void OnPauseButtonClick()
	{
		if (!_pauseMenuPopup.IsEnabled() && !_weaponSelectPopup.IsEnabled() && !_motherMessagePopup.IsShowingMessage() && !_motherMessageSkipLevelControllerPopup.IsEnabled() && !_gameOverPopup.IsEnabled() && _settingGear.isActiveAndEnabled && !_titleScreen.IsEnabled() && (!MapBehaviour.Instance || !MapBehaviour.Instance.Player || !MapBehaviour.Instance.Player._finalKillState._isFinalKill))
		{
			OnSettingsGearButtonClicked();
		}
	}

	/// <summary>
	/// Rewired raises this before a controller disconnects, and the disconnect popup is shown in
	/// response.
	/// </summary>
	private void OnControllerPreDisconnected(ControllerStatusChangedEventArgs args)
	{
		_controllerDisconnectPopup.ShowControllerDisconnected();
	}

	private void PersistenceManager_StartCloudLoad(object sender, EventArgs e)
	{
		_instance.ShowWaitingIcon();
	}

	private void PersistenceManager_Finished(object sender, EventArgs e)
	{
		_instance.HideWaitingIcon();
	}

	private void PersistenceManager_CloudLoadTimeout(object sender, EventArgs e)
	{
		_instance._genericPopup.ShowCloudSyncTimedout();
	}

	public void OnSolutionPlayerStarted()
	{
		_hudScreen.OnHide();
		_motherMessagePopup.OnHide();
		_settingGear.gameObject.SetActive(false);
	}

	/// <summary>
	/// The settings gear is restored from the active screen's flag, so an active screen must be
	/// set.
	/// </summary>
	public void OnSolutionPlayerComplete()
	{
		_hudScreen.Show();
		_motherMessagePopup.Show();
		_settingGear.gameObject.SetActive(_activeScreen.showSettingsGear);
	}

	/// <summary>
	/// Prefers the pending weapon loot drop and falls back to a queued weapon-pack purchase;
	/// returns false without showing anything when both are null or empty.
	/// </summary>
	public bool MaybeShowRewardCrate()
	{
		List<WeaponUIModel> weaponLootDrop = GameStateBehaviour.Instance.UIGameModel.GetWeaponLootDrop();
		if (weaponLootDrop == null || weaponLootDrop.Count <= 0)
		{
			weaponLootDrop = GameStateBehaviour.Instance.UIGameModel.GetQueuedWeaponPackPurchase();
			if (weaponLootDrop == null || weaponLootDrop.Count <= 0)
			{
				return false;
			}
		}
		_rewardRevealPopup.ShowRewardDrop(weaponLootDrop);
		return true;
	}
}
