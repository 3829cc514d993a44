/// <summary>
/// Runs the daily-death screen, which shows one mark per streak day, a bloodlust meter and level,
/// the streak progress text, and a play button that appears only when the daily level is available.
/// Initialize creates the meter and the marks. OnEnable hooks the frontend back and play buttons
/// and calls Refresh, and OnDisable unhooks them. ShowFromTitleScreen sets the before and after
/// streak counts to the same value, so no mark animates. ShowFromEndOFDailyDeathLevel updates only
/// the after count, so the mark at the old count can play its completion. A full streak starts a
/// reward reveal: an animator trigger leads to animation events that drop the crate and open the
/// reward popup, Update polls that popup, and when it finishes the counts reset to 0 and the marks
/// refresh.
/// </summary>
public class UIDailyDeathScreen : UIScreen
{
    /// <summary>
    /// One slot per streak day. _prefab is instantiated under _root, and the resulting mark
    /// component is stored in _streakMark.
    /// </summary>
    [System.Serializable]
    public class StreakRoot
    {
        public UnityEngine.GameObject _root;
        public UnityEngine.GameObject _prefab;
        /// <summary>
        /// Filled by SpawnStreakMarks during Initialize. Refresh relies on it, so it must run after
        /// Initialize.
        /// </summary>
        public UIDailyDeathScreen_StreakMark _streakMark;
    }

    public UnityEngine.GameObject _bloodLustMeterPrefab;
    public UnityEngine.Transform _bloodLustMeterRoot;
    public System.Collections.Generic.List<StreakRoot> _streakMarkRoots = new System.Collections.Generic.List<StreakRoot>();
    public TMPro.TextMeshProUGUI _levelTextValue;
    public UnityEngine.Color _streakActiveColor;
    public UnityEngine.Color _streakInactiveColor;
    public UnityEngine.GameObject _rewardBoxPrefab;
    public UnityEngine.GameObject _rewardBoxRoot;
    public UnityEngine.Animator _animator;
    /// <summary>
    /// Trigger names fired by SetState when a reveal starts and when it finishes.
    /// </summary>
    public string _animTrigger_Reward = "RewardReveal";
    public string _animTrigger_RewardRevealComplete = "RewardRevealComplete";
    public TMPro.TextMeshProUGUI _streakText;
    /// <summary>
    /// The translated text for this ID may hold _currentStreakToken and _totalStreakToken, which
    /// Refresh replaces with numbers.
    /// </summary>
    public string _streakProgressLocID = "ui_daily_death_days_complete";
    public string _currentStreakToken = "<CurrentStreak>";
    public string _totalStreakToken = "<TotalStreak>";
    private UIBloodLustMeter _bloodLustMeter;

    /// <summary>
    /// Only RewardReveal does work in Update. The other states just record where the reveal is.
    /// </summary>
    private State _state;
    /// <summary>
    /// Marks below this index show as Complete. The mark at this index becomes ToComplete only when
    /// _streakAfterPlay is larger.
    /// </summary>
    private int _streakBeforePlay;
    private int _streakAfterPlay;

    public enum State
    {
        Idle,
        RewardRevealWaitingForDrop,
        RewardReveal,
        RewardRevealComplete
    }

    public override void Initialize()
    {
        SpawnBloodLustMeter();
        SpawnStreakMarks();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        UIManager._instance._onFrontendBackButtonClickEvent += OnFrontendBackButtonClick;
        UIManager._instance._onFrontendPlayButtonClickEvent += OnFrontendPlayButtonClick;

        // Refreshes on every enable so the marks, meter and button match the model at the moment
        // the screen appears.
        Refresh();
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        UIManager._instance._onFrontendBackButtonClickEvent -= OnFrontendBackButtonClick;
        UIManager._instance._onFrontendPlayButtonClickEvent -= OnFrontendPlayButtonClick;
    }

    public void ShowFromTitleScreen()
    {
        // With both counts equal, a streak of 3 shows marks 0 to 2 as Complete and the rest as
        // Initial, with no ToComplete.
        _streakAfterPlay = _streakBeforePlay = GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak;

        Show();
    }

    public void ShowFromEndOFDailyDeathLevel()
    {
        // _streakBeforePlay keeps whatever value it had before. If it is 2 and the model now
        // reports 3, mark 2 gets ToComplete when the screen refreshes.
        _streakAfterPlay = GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak;

        Show();
        GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.DailyDeath_StreakRewareded, GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak.ToString());
    }

    /// <summary>
    /// Returns false while this screen is disabled or while the controller-disconnect, generic or
    /// rating popup is open. This stops Confirm and Cancel from acting through an overlay.
    /// </summary>
    private bool HasFocus()
    {
        if (IsEnabled() == false)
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

    private void OnConfirm()
    {
        if (HasFocus() == false)
        {
            return;
        }

        OnFrontendPlayButtonClick();
    }

    private void OnCancel()
    {
        if (HasFocus() == false)
        {
            return;
        }

        OnFrontendBackButtonClick();
    }

    private void SpawnBloodLustMeter()
    {
        UnityEngine.GameObject game_object = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_bloodLustMeterPrefab);
        game_object.transform.SetParent(_bloodLustMeterRoot.transform);
        game_object.transform.localPosition = UnityEngine.Vector3.zero;
        game_object.transform.localRotation = UnityEngine.Quaternion.identity;
        game_object.transform.localScale = UnityEngine.Vector3.one;

        _bloodLustMeter = game_object.GetComponent<UIBloodLustMeter>();
        // Hides the meter's own rank text, since the level is written to _levelTextValue instead.
        _bloodLustMeter._rankText.gameObject.SetActive(false);
    }

    private void SpawnStreakMarks()
    {
        for (int i = 0; i < _streakMarkRoots.Count; i++)
        {
            UnityEngine.GameObject game_object = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(_streakMarkRoots[i]._prefab);
            game_object.transform.SetParent(_streakMarkRoots[i]._root.transform);
            game_object.transform.localPosition = UnityEngine.Vector3.zero;
            game_object.transform.localRotation = UnityEngine.Quaternion.identity;
            game_object.transform.localScale = UnityEngine.Vector3.one;

            _streakMarkRoots[i]._streakMark = game_object.GetComponent<UIDailyDeathScreen_StreakMark>();
        }
    }

    private void Refresh()
    {
        for (int i = 0; i < _streakMarkRoots.Count; i++)
        {
            // This branch is checked before the >= branch, so it wins at i == _streakBeforePlay.
            // For before=2 and after=3: i=0 and 1 are Complete, i=2 is ToComplete, and i>=3 is
            // Initial.
            if ((i == _streakBeforePlay) && (_streakAfterPlay > _streakBeforePlay))
            {
                _streakMarkRoots[i]._streakMark.SetState(UIDailyDeathScreen_StreakMark.State.ToComplete);
            }
            else if (i >= _streakBeforePlay)
            {
                _streakMarkRoots[i]._streakMark.SetState(UIDailyDeathScreen_StreakMark.State.Initial);
            }
            else if (i < _streakBeforePlay)
            {
                _streakMarkRoots[i]._streakMark.SetState(UIDailyDeathScreen_StreakMark.State.Complete);
            }
        }

        // Copies the model's level and fill into the meter, and shows the level as text as well.
        _bloodLustMeter._level = GameState.GameStateBehaviour.Instance.UIGameModel.CurrentBloodlustLevel;
        _bloodLustMeter._value = GameState.GameStateBehaviour.Instance.UIGameModel.NormalizedBloodlustFillAmount;
        _levelTextValue.text = _bloodLustMeter._level.ToString();

        // Text
        string daily_death_days_complete_text = LocalizationManager.Instance.Translate(_streakProgressLocID);
        // Both tokens are plain string replacements. With a current streak of 3 and a length of 7,
        // each token's place in the translated text reads 3 and 7.
        daily_death_days_complete_text = daily_death_days_complete_text.Replace(_currentStreakToken, GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak.ToString());
        daily_death_days_complete_text = daily_death_days_complete_text.Replace(_totalStreakToken, GameState.GameStateBehaviour.Instance.UIGameModel.StreakLength.ToString());
        _streakText.text = daily_death_days_complete_text;

        // A full streak logs analytics and fires the reward trigger. The animation then drives the
        // AnimEvent_ methods below.
        if (GameState.GameStateBehaviour.Instance.UIGameModel.IsStreakFull)
        {
            GameState.GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.DailyDeath_StreakComplete);
            SetState(State.RewardRevealWaitingForDrop);
        }

        // start button
        showFrontendPlayButton = GameState.GameStateBehaviour.Instance.UIGameModel.IsDailyDeathLevelAvailable;
        // The play button lives on UIManager and is shared with other frontend screens. This
        // screen sets its visibility each time it refreshes.
        UIManager._instance._frontendPlayButton.gameObject.SetActive(showFrontendPlayButton);
    }

    public void OnFrontendBackButtonClick()
    {
        // Clicks are ignored during the blood transition.
        if (UIManager._instance.IsBloodTransitionActive() == true)
        {
            return;
        }

        UIManager.PlayButtonClick();
        UIManager._instance._titleScreen.Show();
    }

    private void ShowRatingSelectPopup()
    {
        UIManager._instance.ShowRatingSelectPopup(OnRatingSelectChoice);
    }

    /// <summary>
    /// The chosen value is not read. Any choice starts the daily death.
    /// </summary>
    private void OnRatingSelectChoice(bool showGore)
    {
        Play();
    }

    public void OnFrontendPlayButtonClick()
    {
        // The availability check comes first, so a click on an unavailable level plays the failure
        // sound even during a transition.
        if (GameState.GameStateBehaviour.Instance.UIGameModel.IsDailyDeathLevelAvailable == false)
        {
            UIManager.PlayButtonClickFailed();
            return;
        }

        if (UIManager._instance.IsBloodTransitionActive() == true)
        {
            return;
        }

        UIManager.PlayButtonClick();
        // Play leads to character select rather than straight into the level.
        UIManager._instance._characterSelectScreen.Show();
    }

    private void Play()
    {
        UIManager._instance.StartDailyDeath();
    }

    // anim event, set to middle
    public void AnimEvent_TriggerDailyDeathToCenter()
    {
    }

    // anim event, trigger reward
    public void AnimEvent_TriggerCrateDrop()
    {
        // The state is set before the popup opens, so Update starts polling it from the next
        // frame.
        SetState(State.RewardReveal);

        System.Collections.Generic.List<GameState.UIModels.WeaponUIModel> loot = GameState.GameStateBehaviour.Instance.UIGameModel.GetStreakLoot();
        UIManager._instance._rewardRevealPopup.ShowRewardDrop(loot);
    }

    // anim event, trigger on complete
    public void AnimEvent_TriggerDailyDeathComplete()
    {
        Refresh();
    }

    /// <summary>
    /// Records the state. Only RewardRevealWaitingForDrop and RewardRevealComplete have entry
    /// actions.
    /// </summary>
    private void SetState(State state)
    {
        _state = state;

        switch (_state)
        {
            case State.RewardRevealWaitingForDrop:
                _animator.SetTrigger(_animTrigger_Reward);
                break;

            case State.RewardRevealComplete:
                // Zeroing both counts makes Refresh set every mark to Initial, starting a new
                // streak display.
                _streakBeforePlay = 0;
                _streakAfterPlay = 0;
                Refresh();
                _animator.SetTrigger(_animTrigger_RewardRevealComplete);
                break;
        }
    }

    private void Update()
    {
        switch (_state)
        {
            // Polls the reward popup each frame until it reports complete.
            case State.RewardReveal:
                UpdateState_RewardReveal();
                break;
        }

        // Cancel and Confirm are read every frame, but each handler checks HasFocus before acting.
        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
        {
            OnCancel();
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
        {
            OnConfirm();
        }
    }

    private void UpdateState_RewardReveal()
    {
        if (UIManager._instance._rewardRevealPopup.IsComplete() == false)
        {
            return;
        }

        // Completing the reveal resets the marks and fires the completion trigger.
        SetState(State.RewardRevealComplete);
    }
}
