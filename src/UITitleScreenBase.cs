/*
 * Gives title screen subclasses their button wiring, legal text and a hidden debug gesture.
 * Initialize hooks the four buttons to abstract or virtual handlers and localizes the legal text.
 * OnEnable shows the daily indicator when a daily level is available and the streak is at least
 * one. Each frame, the mask press count decides whether the next gear click opens the debug menu.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public abstract class UITitleScreenBase : UIScreen, ILocalizable
{
    public Button _dailyDeathButton;
    public Button _playButton;
    public Button _murderMarathonButton;
    public Button _maskButton;
    public AudioClip _kikikimamama;
    public TextMeshProUGUI _legalText;
    public string _legalTextLocId;
    public string _buildVersionToken = "[buildversion]";
    public Animator _animator;
    public GameObject _dailyDeathIndicator;
    protected int _maskPressCount = 0;
    /// <summary>
    /// Counts mask presses from the time of the first press, and resets once more than two seconds
    /// have passed.
    /// </summary>
    private int _debugMenuMaskClickCount = 0;
    private float _debugMenuMaskFirstClickTime = 0f;

    public override void Initialize()
    {
        using ( new ProfileScope() )
        {
            // The settings gear stays hidden until a subclass turns it on.
            showSettingsGear = false;
            _dailyDeathButton.onClick.AddListener(OnDailyDeathButtonClicked);
            _playButton.onClick.AddListener(OnPlayButtonClicked);
            _murderMarathonButton.onClick.AddListener(OnMurderMarathonButtonClicked);
            _maskButton.onClick.AddListener(OnMaskButtonClicked);

            DoLocalization();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _dailyDeathIndicator.SetActive(ShouldShowDailyDeathIndicator());
    }

    protected abstract void OnDailyDeathButtonClicked();
    protected abstract void OnPlayButtonClicked();
    protected abstract void OnMurderMarathonButtonClicked();

    protected bool MaybeShowRewardCrate()
    {        
        return UIManager._instance.MaybeShowRewardCrate();
    }

    /// <summary>
    /// The screen loses focus while the generic, settings or reward reveal popup is open.
    /// </summary>
    protected bool HasFocus()
    {
        if ( UIManager._instance._genericPopup.IsEnabled() )
            return false;

        if ( UIManager._instance._settingsPopup.IsEnabled() )
            return false;

        if ( UIManager._instance._rewardRevealPopup.IsEnabled() )
            return false;

        return true;
    }

    private void UpdateDebugClick()
    {
        float timeSinceFirstClick = Time.realtimeSinceStartup - _debugMenuMaskFirstClickTime;
        if ( timeSinceFirstClick > 2f )
        {
            _debugMenuMaskClickCount = 0;
        }

        bool timerStillRunning = (Time.realtimeSinceStartup - _debugMenuMaskFirstClickTime < 2f);
        // Exactly three presses within two seconds of the first set the flag. For example, presses
        // at 0, 0.5 and 1 s keep it true until 2 s, when it turns false and the count resets; a
        // fourth press clears it sooner.
        UIManager._instance._gearClickIsDebugMenu = (_debugMenuMaskClickCount == 3 && timerStillRunning);
    }

    protected virtual void Update()
    {
        UpdateDebugClick();
    }

    private bool ShouldShowDailyDeathIndicator()
    {
        return GameState.GameStateBehaviour.Instance.UIGameModel.IsDailyDeathLevelAvailable && GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak >= 1;
    }

    private string GetBuildNumber()
    {
        return Application.version + " made with Unity " + Application.unityVersion;
    }

    public void DoLocalization()
    {
        _legalText.text = LocalizationManager.Instance.Translate( _legalTextLocId );

        string buildNumberString = GetBuildNumber();

        // The build token in the translated text becomes the app version, followed by the Unity
        // version.
        _legalText.text = _legalText.text.Replace( _buildVersionToken, buildNumberString );
    }

    protected virtual void OnMaskButtonClicked()
    {
        // The first press of a series records the start time that UpdateDebugClick measures from.
        if (_debugMenuMaskClickCount == 0)
        {
            _debugMenuMaskFirstClickTime = Time.realtimeSinceStartup;
        }
        _debugMenuMaskClickCount++;
    }

}
