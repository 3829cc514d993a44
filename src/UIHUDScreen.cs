/*
 * Runs the in-game HUD: the rewind, restart, weapon-select and view buttons (and the matching
 * input actions each frame), a 3D model of the current weapon, and numbered death markers over
 * corpses that count toward the body count. Awake wires the buttons, and Initialize must run
 * before weapon changes and level events reach this screen. Corpse events queue markers, which
 * spawn in Update once old enough and no SFX text or cinematic is active. Idle time, rewind
 * streaks and retries of the same level add to a struggle count, and reaching the active config's
 * threshold shows the help prompt.
 */
using AnalyticsClient;
using DG.Tweening;
using GameState;
using GameState.GameEventArgs;
using GameState.Levels;
using GameState.Levels.Events;
using GameState.PlayerControllers;
using GameState.UIModels;
using GameState.Weapons;
using Rewired;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHUDScreen : UIScreen
{
	/// <summary>
	/// One tier of struggle thresholds; FindMotherHelpPopupConfig uses the last entry, in list
	/// order, whose _minClicksForConfig is at most the player's total help clicks.
	/// </summary>
	[Serializable]
	public class MotherHelpPopupConfig
	{
		public int _minClicksForConfig;

		public int _strugglesToTriggerHelp;

		public int _consecutiveRewindsForStruggle;

		public float _secondsIdleForStruggle;
	}

	public class QueuedDeathMarker
	{
		public GameObject _waitOnObject;

		public CorpsePlacedInfo _corpsePlacedInfo;

		public int _frameSpawned;

		public QueuedDeathMarker(GameObject waitOnObject, CorpsePlacedInfo corpsePlacedInfo)
		{
			_waitOnObject = waitOnObject;
			_corpsePlacedInfo = corpsePlacedInfo;
			// Recording the queue frame lets MaybeSpawnQueuedDeathMarkers measure each marker's
			// age in frames.
			_frameSpawned = Time.frameCount;
		}
	}

	public Button _restartButton;

	public Button _rewindButton;

	public Button _weaponSelectButton;

	public Button _isometricViewButton;

	public GraphicRaycaster _weaponSelectGraphicsRaycaster;

	public GameObject _weaponInstanceRoot;

	public Canvas _weaponCanvas;

	public Image _noWeaponIcon;

	public UICountdown _countdown;

	public Animator _animator;

	public Animator _isometricViewAnimator;

	public TextMeshProUGUI _finalVictimText;

	public Material _weaponBloodPlane;

	public string _animTrigger_FinalVictim = "FinalVictim";

	public string _animParam_Overhead = "Overhead";

	public string _animState_OverheadIdle = "OverheadIdle";

	public string _animState_NormalIdle = "NormalIdle";

	public List<MotherHelpPopupConfig> _motherHelpPopupConfigs = new List<MotherHelpPopupConfig>();

	public float _secondsToShowRestart;

	public GameObject _deathMarkerPrefab;

	/// <summary>
	/// A marker spawns only when strictly more frames than this have passed; queued at frame 100
	/// with 30, it can spawn from frame 131 on.
	/// </summary>
	public int _deathMarkerFrameDelay = 30;

	private GameObject _weaponInstance;

	/// <summary>
	/// Counts down in unscaled time while the rewind button is active; EnableRestartButton(true,
	/// ...) refills it from _secondsToShowRestart.
	/// </summary>
	private float _secondsToShowRestartRemaining;

	private int _struggleCount;

	private int _consecutiveRewindCount;

	/// <summary>
	/// Turn value from the last TurnCompleted event; a lower new value clears the rewind streak.
	/// </summary>
	private int _lastTurnsLeftCount;

	private float _secondsIdle;

	/// <summary>
	/// Lets one unbroken idle spell add only one struggle; it clears when focus is lost or the
	/// player moves.
	/// </summary>
	private bool _idleHasCausedStruggle;

	/// <summary>
	/// While true, MaybeHideRestartButton leaves the restart button up with no timeout.
	/// </summary>
	private bool _hideOnAnyButtonPress;

	/// <summary>
	/// Level of the last setup, used to tell a retry of the same level from a new one.
	/// </summary>
	private string _levelId;

	public List<QueuedDeathMarker> _queuedDeathMarkers = new List<QueuedDeathMarker>();

	public void Awake()
	{
		_restartButton.onClick.AddListener(OnRestartButtonClick);
		_rewindButton.onClick.AddListener(OnRewindButtonClick);
		_weaponSelectButton.onClick.AddListener(OnWeaponSelectButtonClick);
		_isometricViewButton.onClick.AddListener(OnIsometricViewButtonClick);
	}

	public override void Initialize()
	{
		// The weapon model needs the current weapon at once, so it is spawned here and again on
		// every weapon change.
		base.Initialize();
		_countdown.Initialize();
		UIManager._instance._onWeaponChangedEvent += OnWeaponChanged;
		RespawnCurrentWeapon();
		GameStateBehaviour.Instance.LevelRunner.PlayEvent += LevelRunner_InGameEvent;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Each time the HUD is shown, the restart button starts hidden and the view animator
		// matches the camera mode.
		EnableRestartButton(false, false);
		OnCameraModeChanged();
	}

	/// <summary>
	/// The HUD counts as focused only while enabled, with no controller-disconnect popup and no
	/// pause requested by UIManager.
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
		if (UIManager._instance.ShouldPause())
		{
			return false;
		}
		return true;
	}

	public void Update()
	{
		MaybeHideRestartButton();
		MaybeSpawnQueuedDeathMarkers();
		UpdateWeaponSelectCanvasOrder();
		UpdateIdleTimer();
		if (InputManager._instance.GetActionDown(InputManager.Action.Gameplay_Rewind))
		{
			OnRewindButtonClick();
		}
		if (InputManager._instance.GetActionDown(InputManager.Action.Gameplay_Restart))
		{
			OnRestartButtonClick();
		}
		if (InputManager._instance.GetActionDown(InputManager.Action.Gameplay_WeaponSelect))
		{
			OnWeaponSelectButtonClick();
		}
	}

	private void UpdateIdleTimer()
	{
		// Losing focus or moving clears the idle time, so only continuous idle play adds up.
		if (!HasFocus() || MapBehaviour.Instance.Player.IsStillMoving(true, true))
		{
			_secondsIdle = 0f;
			_idleHasCausedStruggle = false;
			return;
		}
		_secondsIdle += Time.deltaTime;
		MotherHelpPopupConfig motherHelpPopupConfig = FindMotherHelpPopupConfig();
		// Strict comparison: with a 10-second threshold the struggle is added on the first frame
		// past 10 seconds.
		if (!_idleHasCausedStruggle && _secondsIdle > motherHelpPopupConfig._secondsIdleForStruggle)
		{
			_idleHasCausedStruggle = true;
			IncrementStruggleCount();
		}
	}

	private bool CanClickWeaponSelect()
	{
		if (UIManager._instance._gameOverPopup.IsEnabled())
		{
			return false;
		}
		if (SolutionPlayerBehaviour.Instance.PlayingHint)
		{
			return false;
		}
		return true;
	}

	private void UpdateWeaponSelectCanvasOrder()
	{
		_weaponSelectGraphicsRaycaster.enabled = CanClickWeaponSelect();
		// When clicks are blocked during game over or hint playback, the weapon canvas also moves
		// to the title-screen sorting layer.
		_weaponCanvas.sortingLayerName = (_weaponSelectGraphicsRaycaster.enabled ? "WeaponSelectPopup" : "TitleScreen");
	}

	private void MaybeSpawnQueuedDeathMarkers()
	{
		// Markers keep ageing while blocked here, so overdue ones all spawn on the first clear
		// frame.
		if (SFXTextBehaviour._instances.Count > 0)
		{
			return;
		}
		if (CinematicManager._instance.IsPlayingCinematic)
		{
			return;
		}
		// Due markers are gathered first because removing from _queuedDeathMarkers inside its own
		// foreach would throw.
		List<QueuedDeathMarker> dueMarkers = new List<QueuedDeathMarker>();
		foreach (QueuedDeathMarker queuedDeathMarker in _queuedDeathMarkers)
		{
			int framesQueued = Time.frameCount - queuedDeathMarker._frameSpawned;
			if (framesQueued > _deathMarkerFrameDelay)
			{
				dueMarkers.Add(queuedDeathMarker);
			}
		}
		foreach (QueuedDeathMarker item in dueMarkers)
		{
			SpawnDeathMarker(item._corpsePlacedInfo);
			_queuedDeathMarkers.Remove(item);
		}
	}

	private void MaybeHideRestartButton()
	{
		if (_hideOnAnyButtonPress)
		{
			return;
		}
		if (!_rewindButton.gameObject.activeInHierarchy)
		{
			return;
		}
		_secondsToShowRestartRemaining -= Time.unscaledDeltaTime;
		// Written as !(x > 0) so that zero or a negative remainder both hide the button.
		if (!(_secondsToShowRestartRemaining > 0f))
		{
			EnableRestartButton(false, false);
		}
	}

	public void OnRestartButtonClick()
	{
		// Works from the game-over popup even when HasFocus is false, but only while the restart
		// button is visible.
		if ((UIManager._instance._gameOverPopup.IsEnabled() || HasFocus()) && _restartButton.gameObject.activeInHierarchy)
		{
			UIManager.PlayButtonClick();
			UIManager._instance.RestartLevel();
			EnableRestartButton(false, false);
			ClearQueuedDeathMarkers();
			GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.Hud_Restart);
		}
	}

	private MotherHelpPopupConfig FindMotherHelpPopupConfig()
	{
		MotherHelpPopupConfig motherHelpPopupConfig = null;
		foreach (MotherHelpPopupConfig config in _motherHelpPopupConfigs)
		{
			if (GameStateBehaviour.Instance.UIGameModel.TotalMotherHelpClicks >= config._minClicksForConfig)
			{
				motherHelpPopupConfig = config;
			}
		}
		return motherHelpPopupConfig;
	}

	public void OnRewindButtonClick()
	{
		if ((UIManager._instance._gameOverPopup.IsEnabled() || HasFocus()) && !MapBehaviour.Instance.IsUndoing)
		{
			MotherHelpPopupConfig motherHelpPopupConfig = FindMotherHelpPopupConfig();
			_consecutiveRewindCount++;
			// With a threshold of 3, the third rewind in a row adds a struggle and resets the
			// streak to 0.
			if (_consecutiveRewindCount >= motherHelpPopupConfig._consecutiveRewindsForStruggle)
			{
				_consecutiveRewindCount = 0;
				IncrementStruggleCount();
			}
			UIManager.PlayButtonClick();
			UIManager._instance.RewindGameplay();
			// Rewinding offers restart for _secondsToShowRestart seconds; queued markers are
			// dropped because rewinding can undo the corpses they belong to.
			EnableRestartButton(true, false);
			ClearQueuedDeathMarkers();
			GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.Hud_Rewind);
		}
	}

	private void ClearQueuedDeathMarkers()
	{
		_queuedDeathMarkers.Clear();
	}

	public void EnableRestartButton(bool enable, bool hideOnAnyButtonPress)
	{
		_restartButton.gameObject.SetActive(enable);
		_hideOnAnyButtonPress = hideOnAnyButtonPress;
		if (enable)
		{
			_secondsToShowRestartRemaining = _secondsToShowRestart;
		}
	}

	public void OnWeaponSelectButtonClick()
	{
		// Does nothing without focus, while the weapon-select popup is already shown, or during
		// game over.
		if (!HasFocus() || UIManager._instance._weaponSelectPopup.IsEnabled() || UIManager._instance._gameOverPopup.IsEnabled())
		{
			return;
		}
		UIManager.PlayButtonClick();
		if (UIManager._instance._weaponSelectPopup.IsEnabled())
		{
			UIManager._instance._weaponSelectPopup.Hide();
		}
		else
		{
			UIManager._instance._weaponSelectPopup.Show();
		}
	}

	private void OnWeaponChanged()
	{
		RespawnCurrentWeapon();
	}

	private void RespawnCurrentWeapon()
	{
		if (_weaponInstance != null)
		{
			// Only one presentation model exists at a time; the previous one is destroyed before
			// spawning the new weapon.
			UnityEngine.Object.Destroy(_weaponInstance);
		}
		// The weapon's assets are cast to f13WeaponAssets, which supplies the prefab and its local
		// position, rotation and scale under _weaponInstanceRoot.
		f13WeaponAssets f13WeaponAssets = (f13WeaponAssets)GameStateBehaviour.Instance.UIGameModel.CurrentWeapon.WeaponAssets;
		_weaponInstance = UnityEngine.Object.Instantiate(f13WeaponAssets.Prefab);
		_weaponInstance.transform.SetParent(_weaponInstanceRoot.transform);
		_weaponInstance.transform.localPosition = f13WeaponAssets.UIPresentationPosition;
		_weaponInstance.transform.localRotation = Quaternion.Euler(f13WeaponAssets.UIPresentationRotation);
		_weaponInstance.transform.localScale = f13WeaponAssets.UIPresentationScale;
		MeshRenderer meshRenderer = _weaponInstance.GetComponent<MeshRenderer>();
		meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		UIManager.SetLayerRecursively(_weaponInstance, LayerMask.NameToLayer("UIWeapon"));
		// Unscaled time keeps the weapon's particle effects running even when Time.timeScale is
		// zero.
		ParticleSystem[] particleSystems = meshRenderer.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			ParticleSystem.MainModule main = particleSystem.main;
			main.useUnscaledTime = true;
		}
	}

	private void OnIsometricViewButtonClick()
	{
		CameraBehaviour.Instance.ToggleView();
	}

	public void OnCameraModeChanged()
	{
		_isometricViewAnimator.SetBool(_animParam_Overhead, CameraBehaviour.Instance.OverHeadView);
	}

	public void OnFinalVictim()
	{
		f13LevelAssets f13LevelAssets = (f13LevelAssets)GameStateBehaviour.Instance.LevelRunner.LevelAssets;
		string finalVictimText = f13LevelAssets.FinalVictimDesign.FinalVictimText;
		// An empty design text leaves the label as it was, but the animation trigger still fires.
		if (!string.IsNullOrEmpty(finalVictimText))
		{
			_finalVictimText.text = LocalizationManager.Instance.Translate(finalVictimText);
		}
		_animator.SetTrigger(_animTrigger_FinalVictim);
	}

	private void LevelRunner_InGameEvent(object sender, PlayEventArgs e)
	{
		switch (e.Type)
		{
		case PlayEventType.CorpsePlaced:
		{
			PlayEventArgsGeneric<CorpsePlacedInfo> corpsePlaced = (PlayEventArgsGeneric<CorpsePlacedInfo>)e;
			// Corpses that do not add to the body count get no marker.
			if (corpsePlaced.Value.ContributesToBodyCount)
			{
				QueueDeathMarker(corpsePlaced.Value);
			}
			break;
		}
		case PlayEventType.StartingLevelSetup:
			MaybeResetStruggleInfoOnLevelStart();
			ClearQueuedDeathMarkers();
			break;
		case PlayEventType.TurnCompleted:
		{
			PlayEventArgsGeneric<int> turnCompleted = (PlayEventArgsGeneric<int>)e;
			// With 5 turns recorded and a new value of 4, the rewind streak resets; an equal or
			// higher value keeps it.
			if (turnCompleted.Value < _lastTurnsLeftCount)
			{
				_consecutiveRewindCount = 0;
			}
			_lastTurnsLeftCount = turnCompleted.Value;
			break;
		}
		}
	}

	public void OnDeath()
	{
	}

	public void IncrementStruggleCount()
	{
		// Daily levels never add struggles or show the help prompt.
		if (GameStateBehaviour.Instance.LevelRunner.LevelType != LevelType.Daily)
		{
			MotherHelpPopupConfig motherHelpPopupConfig = FindMotherHelpPopupConfig();
			_struggleCount++;
			// Equivalent to _struggleCount >= threshold; with 3, the third struggle shows the
			// prompt and clears both counters.
			if (!(_struggleCount < motherHelpPopupConfig._strugglesToTriggerHelp))
			{
				ResetStruggleInfo();
				UIManager._instance._motherMessagePopup.ShowHelpPrompt();
			}
		}
	}

	private void ResetStruggleInfo()
	{
		_struggleCount = 0;
		_consecutiveRewindCount = 0;
	}

	private void MaybeResetStruggleInfoOnLevelStart()
	{
		// _levelId starts null, so the first level always resets; setting up the same level again
		// counts as a struggle.
		if (_levelId != GameStateBehaviour.Instance.LevelRunner.LevelID)
		{
			_levelId = GameStateBehaviour.Instance.LevelRunner.LevelID;
			ResetStruggleInfo();
		}
		else
		{
			IncrementStruggleCount();
		}
	}

	public void QueueDeathMarker(CorpsePlacedInfo corpsePlacedInfo)
	{
		_queuedDeathMarkers.Add(new QueuedDeathMarker(null, corpsePlacedInfo));
	}

	public void SpawnDeathMarker(CorpsePlacedInfo corpsePlacedInfo)
	{
		// The marker is parented to the map, placed at the dead actor's world position, and
		// labelled with the body count at the time the corpse was placed.
		GameObject marker = UnityEngine.Object.Instantiate(_deathMarkerPrefab);
		marker.transform.SetParent(MapBehaviour.Instance.transform);
		marker.transform.position = corpsePlacedInfo.DeadActor.transform.position;
		marker.transform.localRotation = Quaternion.identity;
		marker.transform.localScale = Vector3.one;
		UIDeathMarker deathMarker = marker.GetComponent<UIDeathMarker>();
		deathMarker._text.text = corpsePlacedInfo.CurrentBodyCount.ToString();
	}
}
