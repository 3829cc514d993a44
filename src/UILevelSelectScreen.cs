/*
 * Builds a list of levels for the episode the UI manager has selected and keeps one level selected
 * through a toggle group. Confirm or cancel tweens the screen out and then shows the character
 * select or the episode select screen. Enabling subscribes to the manager's back and play events,
 * spawns the items and tweens in; disabling unsubscribes. The exit choice is stored before the
 * tween out starts and read when it ends, so those two steps must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UILevelSelectScreen : UIScreen
{
	public ControllerNavigation _controllerNavigation;

	public UITweenTransformInOutSettings _uiTweenTransformInOutSettings;

	public TextMeshProUGUI _title;
	public TextMeshProUGUI _titleShadow;

	public GameObject _levelSelectListItemPrefab;

	public GameObject _contentRoot;

	private List<UILevelSelectListItem> _items = new List<UILevelSelectListItem>();
		
	public ToggleGroup _toggleGroup;

	public UIScrollRectSnap _episodeScrollRectSnap;

	public bool _showEpisodeSelectBackground;

	/// <summary>
	/// Set by OnTweenOut and read by OnTweenOutComplete once the tween ends.
	/// </summary>
	private ExitScreenSelection _exitScreenSelection;
	private UILevelSelectListItem _selectedLevelItem;


	private GameState.UIModels.EpisodeUIModel _cachedSelectedEpisode;

	private enum ExitScreenSelection
	{
		EpisodeSelectScreen,
		CharacterSelectScreen,
	}

	/// <summary>
	/// _selectedLevelItem stays null until SpawnLevelPrefabs sets it.
	/// </summary>
	public GameState.UIModels.LevelUIModel SelectedLevel
	{
		get
		{
			return _selectedLevelItem.LevelModel;
		}
	}

	public void Awake()
	{

	}

	protected override void OnEnable()
	{
		base.OnEnable();

		UIManager._instance._onFrontendBackButtonClickEvent += OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent += OnFrontendPlayButtonClick;

		// With no episode, the handlers are already subscribed, but no items are built and the
		// screen does not tween in.
		if (UIManager._instance.SelectedEpisode == null)
		{
			Debug.LogError("Pressed level select when no episode selected");
			return;
		}

		SpawnLevelPrefabs();
		_controllerNavigation.HighlightSelected();

		_title.text = LocalizationManager.Instance.Translate(UIManager._instance.SelectedEpisode.Name_BabelID + "_levelselect");

		// The tween-in callback selects _selectedLevelItem's toggle, so this must run after
		// SpawnLevelPrefabs.
		_uiTweenTransformInOutSettings.TweenIn(OnTweenInComplete);

		// While this screen shows the episode scroll snap as a background, the snap is read-only;
		// OnDisable makes it writable again but leaves it active.
		if (_showEpisodeSelectBackground)
		{
			_episodeScrollRectSnap.gameObject.SetActive(true);
			_episodeScrollRectSnap.ReadOnly = true;
		}

	}

	protected override void OnDisable()
	{
		base.OnDisable();

		UIManager._instance._onFrontendBackButtonClickEvent -= OnFrontendBackButtonClick;
		UIManager._instance._onFrontendPlayButtonClickEvent -= OnFrontendPlayButtonClick;

		if (_showEpisodeSelectBackground)
		{
			_episodeScrollRectSnap.ReadOnly = false;
		}
	}

	/// <summary>
	/// Input is ignored while either popup is open or while this screen is not enabled.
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
		if (!IsEnabled())
		{
			return false;
		}
		return true;
	}

	private void Update()
	{
		if (!HasFocus())
		{
			return;
		}

		_controllerNavigation.Update();

		if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
		{
			OnConfirmButtonClick();
		}
		
		if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
		{
			OnCancelButtonClick();
		}
	}

	private void DestroyLevelPrefabs()
	{
		// Removing from the end keeps each index valid while items are destroyed.
		while (_items.Count > 0)
		{
			Destroy(_items[_items.Count - 1].gameObject);
			_items.RemoveAt(_items.Count - 1);
		}
	}

	private void SpawnLevelPrefabs()
	{
		if (UIManager._instance.SelectedEpisode == null)
		{
			Debug.LogError("Pressed level select when no episode selected");
			return;
		}

		// Clears items from an earlier enable so that showing the screen again does not duplicate
		// the list.
		DestroyLevelPrefabs();

		UILevelSelectListItem selectedLevelItem = null;

		foreach (var level in UIManager._instance.SelectedEpisode.Levels) 
		{
			var go = Instantiate(_levelSelectListItemPrefab );

			go.transform.SetParent(_contentRoot.transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			var levelSelectListItem = go.GetComponent<UILevelSelectListItem>();
			levelSelectListItem._toggle.group = _toggleGroup;
			levelSelectListItem._toggle.onValueChanged.AddListener(OnToggleChanged);

			_items.Add(levelSelectListItem);

			levelSelectListItem.LevelModel = level;

			// The item for the episode's remembered level becomes both the selected item and the
			// controller's default. With three levels and none matching, index 0 is used.
			if (level == UIManager._instance.SelectedEpisode.SelectedLevel)
			{
				selectedLevelItem = levelSelectListItem;
				_controllerNavigation._defaultSelection = levelSelectListItem._toggle;
			}
		}

		if (selectedLevelItem == null)
		{	
			selectedLevelItem = _items[0];
		}

		_selectedLevelItem = selectedLevelItem;
		// If this toggle was off, setting it on raises onValueChanged, so OnToggleChanged runs as
		// well.
		_selectedLevelItem._toggle.isOn = true;
	}

	void OnConfirmButtonClick()
	{
		if (!HasFocus())
		{
			return;
		}

		OnFrontendPlayButtonClick();
	}

	void OnCancelButtonClick()
	{
		if (!HasFocus())
		{
			return;
		}

		OnFrontendBackButtonClick();
	}

	public void OnToggleChanged(bool selected)
	{
		// The group also reports the toggle that switches off; only the one turning on is handled.
		if (!selected)
		{
			return;
		}

		UIManager.PlayButtonClick();

		// The callback receives only the bool, so the active toggle is read from the group.
		var selectedToggle = _toggleGroup.ActiveToggles().FirstOrDefault();
		var selectedItem = selectedToggle.gameObject.GetComponent<UILevelSelectListItem>();

		_selectedLevelItem = selectedItem;
		_controllerNavigation._defaultSelection = selectedItem._toggle;
		_controllerNavigation.Selection = selectedItem._toggle;
	}

	public void OnFrontendBackButtonClick()
	{
		UIManager.PlayButtonClick ();

		OnTweenOut(ExitScreenSelection.EpisodeSelectScreen);
	}

	public void OnFrontendPlayButtonClick()
	{
		UIManager.PlayButtonClick ();
		// The level is handed to the UI manager before the tween out, so the next screen can read
		// it.
		UIManager._instance.SelectedLevel = SelectedLevel;
		OnTweenOut(ExitScreenSelection.CharacterSelectScreen);
	}

	private void OnTweenInComplete(Transform item)
	{
		_selectedLevelItem._toggle.Select();
	}

	void OnTweenOut(ExitScreenSelection exitScreenSelection)
	{
		_exitScreenSelection = exitScreenSelection;
		_uiTweenTransformInOutSettings.TweenOut(OnTweenOutComplete);
	}

	void OnTweenOutComplete(Transform item)
	{
		if (_exitScreenSelection == ExitScreenSelection.CharacterSelectScreen)
		{
			Debug.Log(SelectedLevel.Name_BabelID);
			UIManager._instance._characterSelectScreen.Show();
		}
		else if (_exitScreenSelection == ExitScreenSelection.EpisodeSelectScreen)
		{
			UIManager._instance._episodeSelectScreen.Show();
		}
	}
}
