/// <summary>
/// Runs a debug popup with three tabs: a settings list built from the game state's debug settings
/// bundle, an ad test page, and a third page. Initialize wires the tab buttons by index 0 to 2,
/// fills the ad placement combo box with the placement enum's names, and builds the settings list.
/// Each OnShow rebuilds that list and recolors the tabs. Building the list destroys the old items,
/// instantiates one prefab per setting according to its type, and binds the setting's range, value
/// and change callback to that item. The ad page calls AdManager for the selected placement and
/// writes the readiness and result into text fields.
/// </summary>
public class UIDebugPopup : UIPopup, ILocalizable
{
    public UnityEngine.GameObject _comboBoxListItemPrefab;
    public UnityEngine.GameObject _sliderListItemPrefab;
    public UnityEngine.GameObject _toggleListItemPrefab;
    public UnityEngine.GameObject _goreToggleListItemPrefab;

    public UnityEngine.GameObject _settingsRoot;

    public UnityEngine.UI.Image _background;
    public UnityEngine.UI.Button _backButton;

    public UnityEngine.UI.Button _playAd;
    public TMPro.TextMeshProUGUI _adNetworkText;
    public TMPro.TextMeshProUGUI _adStatus;
    public TMPro.TextMeshProUGUI _adReady;
    public TMPro.TextMeshProUGUI _purchaseState;
    public UISettingsComboBoxListItem _adPlacementComboBox;

    /// <summary>
    /// Initialize wires indices 0, 1 and 2 directly, so this list needs at least three entries.
    /// </summary>
    public System.Collections.Generic.List<Tab> _tabs = new System.Collections.Generic.List<Tab>();
    /// <summary>
    /// Starts at 0, so the first tab's page is shown until another tab is clicked.
    /// </summary>
    private int _selectedTabIndex;
    public UnityEngine.Color _selectedTab_Background;
    public UnityEngine.Color _unselectedTab_Background;
    public UnityEngine.Color _selectedTab_Icon;
    public UnityEngine.Color _unselectedTab_Icon;

    /// <summary>
    /// Set from the combo box through OnAdPlacementComboBoxChanged and used by OnPlayAdClicked.
    /// </summary>
    private AdManager.Placement _adPlacement;

    [System.Serializable]
    public class Tab
    {
        public UnityEngine.UI.Button _button;
        public UnityEngine.UI.Image _background;
        public UnityEngine.UI.Image _icon;
        public UnityEngine.GameObject _page;
    }

    public override void Initialize()
    {
        _playAd.onClick.AddListener(OnPlayAdClicked);
        _backButton.onClick.AddListener(OnBackButtonClick);

        _tabs[0]._button.onClick.AddListener(OnDebugTabClicked);
        _tabs[1]._button.onClick.AddListener(OnAdTabClicked);
        _tabs[2]._button.onClick.AddListener(OnOtherTabClicked);

        // The values are the enum's own names, so Enum.Parse in OnAdPlacementComboBoxChanged can
        // turn any chosen entry back into a placement.
        _adPlacementComboBox.Values = System.Linq.Enumerable.ToList(System.Enum.GetNames(typeof(AdManager.Placement)));
        _adPlacementComboBox._onChangeAction = OnAdPlacementComboBoxChanged;
        _adPlacementComboBox.SetInitialValue(AdManager.Placement.BonusGame.ToString());

        DoLocalization();
    }

    public override void OnShow()
    {
        base.OnShow();
        // Rebuilds the settings list each time the popup opens, so items reflect the current
        // setting values.
        InitializeSettingsItems();

        RefreshTabs();
    }

    private void RefreshInfo()
    {
        // These are placeholders until Play Ad is clicked and OnPlayAdClicked or OnAdComplete
        // overwrites them.
        _adStatus.text = "AdStatus: Click Play";
        _adReady.text = "AdReady: Click Play";
        _purchaseState.text = "IsAnyProductPuchased(): " + GameState.GameStateBehaviour.Instance.UIGameModel.IsAnyProductPurchased();
        _adNetworkText.text = AdManager.Instance.GetAdClientName();
    }

    /// <summary>
    /// Deactivates every page, then activates the selected one. Tab colors are then read back from
    /// each page's active state, so exactly the selected tab looks selected.
    /// </summary>
    private void RefreshTabs()
    {
        // turn off all pages
        foreach (Tab tab in _tabs)
        {
            tab._page.SetActive(false);
        }

        // turn on selected page
        _tabs[_selectedTabIndex]._page.SetActive(true);

        // change button colors based on page active states
        foreach (Tab tab in _tabs)
        {
            tab._background.color = tab._page.activeSelf == true ? _selectedTab_Background : _unselectedTab_Background;
            tab._icon.color = tab._page.activeSelf == true ? _selectedTab_Icon : _unselectedTab_Icon;
        }

        RefreshInfo();
    }

    private void OnTabClicked(int index)
    {
        _selectedTabIndex = index;
        UIManager.PlayButtonClick();

        RefreshTabs();
    }

    private void OnDebugTabClicked()
    {
        OnTabClicked(0);
    }

    private void OnAdTabClicked()
    {
        OnTabClicked(1);
    }

    private void OnOtherTabClicked()
    {
        OnTabClicked(2);
    }

    /// <summary>
    /// Returns false while the controller-disconnect or generic popup is open, or while this popup
    /// is disabled.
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

    /// <summary>
    /// Instantiates under _settingsRoot with worldPositionStays false, so the item takes the
    /// parent's local layout. Returns null for any type not listed here.
    /// </summary>
    private UnityEngine.GameObject InstanceListItem(GameState.GameSettings.SettingType type)
    {
        if (type == GameState.GameSettings.SettingType.ComboBox)
        {
            return UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_comboBoxListItemPrefab, _settingsRoot.transform, false);
        }
        else if (type == GameState.GameSettings.SettingType.Slider)
        {
            return UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_sliderListItemPrefab, _settingsRoot.transform, false);
        }
        else if (type == GameState.GameSettings.SettingType.Toggle)
        {
            return UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_toggleListItemPrefab, _settingsRoot.transform, false);
        }
        else if (type == GameState.GameSettings.SettingType.GoreToggle)
        {
            return UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_goreToggleListItemPrefab, _settingsRoot.transform, false);
        }

        return null;
    }

    private void InitializeSettingsItems()
    {
        // Each child is detached before Destroy because Unity destroys objects only at the end of
        // the frame. Without the SetParent(null), childCount would never drop and this loop would
        // not end.
        for (; ; )
        {
            if (_settingsRoot.transform.childCount <= 0)
            {
                break;
            }

            var child = _settingsRoot.transform.GetChild(0);
            child.SetParent(null);

            UnityEngine.Object.Destroy(child.gameObject);
        }

        // The cast gives access to _debugSettingsBundle on the concrete game state class.
        GameState.GameStateBehaviour game_state_behaviour = GameState.GameStateBehaviour.Instance as GameState.GameStateBehaviour;

        foreach (GameState.GameSettings.SettingBase setting in game_state_behaviour._debugSettingsBundle.AllSettings)
        {
            UnityEngine.GameObject game_object = InstanceListItem(setting.Type);
            UISettingsListItem uiSettingsListItem = game_object.GetComponent<UISettingsListItem>();

            InitializeSettingsItem(uiSettingsListItem, setting);
        }
    }

    private void InitializeSettingsItem(UISettingsListItem uiSettingsListItem, GameState.GameSettings.SettingBase setting)
    {
        uiSettingsListItem._title.text = LocalizationManager.Instance.Translate(setting.Title_BabelID);

        if (setting.Type == GameState.GameSettings.SettingType.ComboBox)
        {
            // GetType is compared exactly, so only Setting<string> and Setting<Resolution> bind
            // here. Each one uses its own combo box item class.
            if (setting.GetType() == typeof(GameState.GameSettings.Setting<string>))
            {
                GameState.GameSettings.Setting<string> setting_typed = (GameState.GameSettings.Setting<string>)(setting);
                UISettingsComboBoxListItem comboBoxListitem = uiSettingsListItem as UISettingsComboBoxListItem;

                comboBoxListitem.Values = setting_typed.Range;
                comboBoxListitem._onChangeAction = setting_typed.OnChange;
                comboBoxListitem.SetInitialValue(setting_typed.Value);
            }
            else if (setting.GetType() == typeof(GameState.GameSettings.Setting<UnityEngine.Resolution>))
            {
                GameState.GameSettings.Setting<UnityEngine.Resolution> setting_typed = (GameState.GameSettings.Setting<UnityEngine.Resolution>)(setting);
                UISettingsComboBoxListItemResolution comboBoxListItemResolution = uiSettingsListItem as UISettingsComboBoxListItemResolution;

                comboBoxListItemResolution.Values = setting_typed.Range;
                comboBoxListItemResolution._onChangeAction = setting_typed.OnChange;
                comboBoxListItemResolution.SetInitialValue(setting_typed.Value);
            }
        }
        else if (setting.Type == GameState.GameSettings.SettingType.Slider)
        {
            UISettingsSliderListItem sliderListItem = uiSettingsListItem as UISettingsSliderListItem;
            GameState.GameSettings.Setting<float> floatSetting = (GameState.GameSettings.Setting<float>)(setting);
            // Range for a slider setting holds two entries: the minimum first, then the maximum.
            // It is set before the value, so the value is not clamped to the slider's old range.
            sliderListItem._slider.minValue = floatSetting.Range[0];
            sliderListItem._slider.maxValue = floatSetting.Range[1];
            sliderListItem._slider.value = floatSetting.Value;
            sliderListItem._onChangeAction = floatSetting.OnChange;
            sliderListItem._sliderEventHandler._onPointerUpAction = floatSetting.OnPointerUp;
        }
        else if (setting.Type == GameState.GameSettings.SettingType.Toggle)
        {
            UISettingsToggleListItem toggleListItem = uiSettingsListItem as UISettingsToggleListItem;
            GameState.GameSettings.Setting<bool> boolSetting = (GameState.GameSettings.Setting<bool>)(setting);
            toggleListItem._toggle.isOn = boolSetting.Value;

            // The callback is cleared while OnValueChanged syncs the item to the stored value,
            // then restored. This keeps the setting's OnChange from firing just because the list
            // was built.
            toggleListItem._onChangeAction = null;
            toggleListItem.OnValueChanged(boolSetting.Value);

            toggleListItem._onChangeAction = boolSetting.OnChange;
        }
        else if (setting.Type == GameState.GameSettings.SettingType.GoreToggle)
        {
            UISettingsGoreToggleListItem goreToggleListItem = uiSettingsListItem as UISettingsGoreToggleListItem;
            GameState.GameSettings.Setting<bool> boolSetting = (GameState.GameSettings.Setting<bool>)(setting);

            // Uses the same clear-sync-restore order as the plain toggle. The gore item's visual
            // state is set only through OnValueChanged.
            goreToggleListItem._onChangeAction = null;
            goreToggleListItem.OnValueChanged(boolSetting.Value);
            goreToggleListItem._onChangeAction = boolSetting.OnChange;
        }

        // Hidden settings still get an item, which is left inactive.
        uiSettingsListItem.gameObject.SetActive(!setting.HideInSettingsMenu);
    }

    /// <summary>
    /// Shows the status message, then queries readiness for the current placement. The ad is shown
    /// only when ready, and OnAdComplete later replaces the status text.
    /// </summary>
    private void OnPlayAdClicked()
    {
        _adStatus.text = "Waiting for ad to finish";

        var ready = AdManager.Instance.IsReady(_adPlacement);
        _adReady.text = "AdReady: " + ready;
        if (ready)
        {
            AdManager.Instance.Show(_adPlacement, OnAdComplete);
        }
    }

    private void OnBackButtonClick()
    {
        UIManager.PlayButtonClick();
        this.Hide();
    }

    /// <summary>
    /// Titles are translated when items are built, so a language change rebuilds the whole list.
    /// </summary>
    public void DoLocalization()
    {
        InitializeSettingsItems();
    }

    private void OnAdPlacementComboBoxChanged(string value)
    {
        // Enum.Parse throws on a name that is not in the enum. The combo values come from
        // Enum.GetNames, so they always match.
        _adPlacement = (AdManager.Placement)(System.Enum.Parse(typeof(AdManager.Placement), value));
    }

    private void OnAdComplete(AdManager.Status status)
    {
        _adStatus.text = "Status: " + status;
    }
}
