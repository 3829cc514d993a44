/*
 * Runs the tap-timing minigame and the reward steps that follow it. It works in two modes: a
 * single bonus kill, or a repeating murder marathon that loops rounds until the miss count reaches
 * a limit. All behaviour is one state machine: Update calls the current state's update method each
 * frame, and SetState runs the old state's exit hook, assigns the new state, then runs its entry
 * hook. Outside callbacks only set flags or fields that the per-frame updates poll; these come
 * from the fade, the meter's add-value call, popup dismissals, ad results and animation events.
 * StartBonusKill and StartMurderMarathon call SetMode, which resets streaks and difficulty, before
 * Show.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using GameState.UIModels;
using UnityEngine.UI;
using GameState;

/// <summary>
/// Unity adds an AudioSource automatically when this component is attached to a GameObject that
/// lacks one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UIBonusKillScreen : UIScreen
{
    /// <summary>
    /// Duration passed to FadeBlackToUI in OnEnable; slider taps are ignored until that fade
    /// reports completion.
    /// </summary>
    public float _fadeFromBlackTime = 1;
    
    /// <summary>
    /// Parent for each spawned cinematic instance; OnEnable hides it.
    /// </summary>
    public GameObject _cinematicRoot;
    public UITweenVector3 _sliderTweenSettings;
    public UIBonusSlider _uiBonusSlider;
    public UIBloodLustMeter _bloodLustMeter;
    public GameObject _panel_MurderMarathonComplete;
    public TMPro.TextMeshProUGUI _murderMarathonKillCountValue;
    public TMPro.TextMeshProUGUI _murderMarathonKillCountJudgement;
    public float _doubleBloodLustChance;
    /// <summary>
    /// Every triggered sequence is awaited through IsAnimationIdle, which checks layer 0 against
    /// _animState_Idle, so each animation this screen triggers must return to that state or the
    /// waiting state never advances.
    /// </summary>
    public Animator _animator;
    public string _animState_Idle = "Idle";
    public string _animTrigger_ShowSlider;
    public string _animTrigger_ShowHit;
    public string _animTrigger_ShowMiss;
    public string _animTrigger_ShowBloodLust;
    /// <summary>
    /// Used for the second meter fill after an ad or extra-currency popup, where the meter is
    /// already on screen.
    /// </summary>
    public string _animTrigger_ShowBloodLust_NoFadeIn;
    public string _animTrigger_ShowRewardReveal;
    public string _animTrigger_ShowDismiss;
    public string _animTrigger_ShowComplete;
    public string _animTrigger_MurderMarathonKillCount;
    /// <summary>
    /// Fired only when a marathon start picks a different music track from the previous one.
    /// </summary>
    public string _animTrigger_ShowSongInfo;

    /// <summary>
    /// Localization ids for the ad-offer popup: the question, the confirm answer and the cancel
    /// answer.
    /// </summary>
    public string _motherMessageBloodLustLocId;
    public string _motherMessageBloodLustResponseConfirmLocId;
    public string _motherMessageBloodLustResponseCancelLocId;
    public string _motherMessageGiveExtraBloodLustLocId;
    public string _motherMessageGiveExtraBloodLustResponseConfirmLocId;
    /// <summary>
    /// Message pool for the extra-currency popup; one entry per popup is chosen through
    /// _motherMessageGiveExtraBloodLustLocIdRandomizer.
    /// </summary>
    public List<string> _motherMessageGiveExtraBloodLustLocIds = new List<string>();

    public UIMotherMessagePopup.Emote _motherMessageBloodLustEmote;
    public UIMotherMessagePopup.Emote _motherMessageResponseConfirmEmote;
    public UIMotherMessagePopup.Emote _motherMessageResponseCancelEmote;
    /// <summary>
    /// Counted down with unscaled time after a popup is dismissed, before ShowAdChoice applies its
    /// chosen next state.
    /// </summary>
    public float _delayAfterMotherMessageDismissed;
    /// <summary>
    /// Extra wait, in unscaled seconds, after the meter reports complete and the animator is idle,
    /// before the fill advances by itself.
    /// </summary>
    public float _delayAfterBloodLustFilled;
    /// <summary>
    /// Passed to BlendColorModeToNormal: instantly at spawn when color filters are off, or over
    /// _colorSettingsBlendTime on a hit when they are on.
    /// </summary>
    public Texture _colorSettingsNormal;
    public float _colorSettingsBlendTime;
    /// <summary>
    /// After this many unscaled seconds in Dismiss the screen moves to Complete without input.
    /// </summary>
    public float _dismissSecondsToAutoComplete;

    private ListRandomizer<string> _motherMessageGiveExtraBloodLustLocIdRandomizer = new ListRandomizer<string>();

    /// <summary>
    /// Ensures a single tap per SliderTap round; cleared when SliderTap is entered.
    /// </summary>
    private bool _tapPressed;
    /// <summary>
    /// Current cinematic instance, or null when none is spawned or the prefab lookup returned null;
    /// callers test it before use.
    /// </summary>
    private BonusKillCinematic _bonusKillCinematic;
    private float _delayLeftAfterMotherMessageDismissed;
    private bool _motherMessageDismissed;
    /// <summary>
    /// Next state chosen in the ad-offer popup callback, applied by UpdateState_ShowAdChoice once
    /// the delay has run out.
    /// </summary>
    private State _stateAfterMotherMessageDismissed;
    /// <summary>
    /// Normalized meter gain (after minus before), handed to the meter only when
    /// OnAddValueNowCallback runs.
    /// </summary>
    private float _bloodToAdd;
    private float _delayLeftAfterBloodLustFilled;
    /// <summary>
    /// True from InitFillBloodLust until OnAddValueNowCallback; while set, the fill update does
    /// nothing, including ignoring taps.
    /// </summary>
    private bool _fillBloodLustWaitingForAddValueNowCallback;

    private State _state;
    private Victims.VictimDesign _victimDesign;
    /// <summary>
    /// Counts hits since SetMode; in marathon mode it is the kill count that is shown, scored and
    /// passed to PlayedMurderMarathon.
    /// </summary>
    private int _hitStreak;
    /// <summary>
    /// Counts misses since SetMode; hits do not reset it, so misses accumulate across the whole
    /// marathon.
    /// </summary>
    private int _missStreak;
    private Mode _mode;
    /// <summary>
    /// Set true by the blood transition callback; UpdateState_MurderMarathonHitBloodTransition
    /// polls it to start the next round.
    /// </summary>
    private bool _murderMarathonHitBloodTransitionBloodTransitionTrigger;
    /// <summary>
    /// When true, the next slider bounce uses modifier 1 instead of the accumulated
    /// _difficultyModifier.
    /// </summary>
    private bool _oneEasyHit = false;
    private GameObject _cinematicPrefab;
    private float _dismissSecondsLeftToAutoComplete;
    /// <summary>
    /// Cleared in OnEnable and set by OnFadeBlackToUIComplete; SliderTap ignores input while it is
    /// false.
    /// </summary>
    private bool _fadeBlackToUIComplete;

    /// <summary>
    /// Serialized so its state is configurable in the inspector; reset at every marathon start.
    /// </summary>
    [SerializeField] 
    ListRandomizer<WeaponUIModel> _weaponRandomizer = new ListRandomizer<WeaponUIModel>();

    /// <summary>
    /// Marathon ends once total misses reach this value (&gt;=); with 2, any second miss ends it,
    /// even with hits in between.
    /// </summary>
    public int _murderMarathonMissesToEndMode = 2;

    /// <summary>
    /// Kept between marathons so StartMurderMarathon can tell whether the track changed.
    /// </summary>
    private Config.FinalKillConfig.MurderMarathonMusic _currentMurderMarathonMusic;
    /// <summary>
    /// When null, entering FillBloodLust in bonus-kill mode plays no finale music.
    /// </summary>
    private Config.FinalKillConfig.BonusKillMusic _bonusKillMusic;

    // We set this every time we spawn a cinematic, so we know what the hit animation is
    private WeaponUIModel _weapon;

    /// <summary>
    /// Multiplied by MurderMarathonDifficultyModifier after every marathon round that is not an
    /// easy hit; e.g. with a factor of 1.1, three normal rounds give 1.1^3 ≈ 1.331.
    /// </summary>
    private float _difficultyModifier = 1;

    [Serializable]
    public class MurderMarathonScoreLocId
    {
        public string _locId;
        public int _score;
        public AudioClip _sound;
    }

    /// <summary>
    /// Tiers must be ordered by ascending _score and hold at least one entry; the lookup takes the
    /// first tier whose _score is at least the hit streak and otherwise the last.
    /// </summary>
    public List<MurderMarathonScoreLocId> _murderMarathonScoreLocIds = new List<MurderMarathonScoreLocId>();

    /// <summary>
    /// Decided on entering FillBloodLust, because which follow-up applies depends on purchases and
    /// on offers checked at that moment.
    /// </summary>
    private State _fillBloodLustNextStateIfNoLoot;

    /// <summary>
    /// Idle has no hooks or update, so entering it stops all per-frame work until OnEnable sets
    /// SliderTap again.
    /// </summary>
    public enum State
    {
        Idle,
        SliderTap,
        HandleHit,
        MurderMarathonHitBloodTransition,
        HandleMiss,
        MurderMarathonKillCount,
        FillBloodLust,
        ShowAdChoice,
        ShowAd,
        AdsDisabledGiveExtraCurrensy,
        FillDoubleBloodLust,
        RewardReveal,
        Dismiss,
        Complete,
        EndMurderMarathon,
    }

    /// <summary>
    /// NotSet is the value after Initialize; the two start methods pick the real mode, which
    /// controls most branches below.
    /// </summary>
    public enum Mode
    {
        NotSet,
        BonusKill,
        MurderMarathon,
    }

    /// <summary>
    /// Assigns _state directly rather than through SetState, so no exit or entry hook runs here.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        _state = State.Idle;

        _uiBonusSlider.Initialize();
        
        SetMode(Mode.NotSet);
    }

    /// <summary>
    /// SetState from here first runs the exit hook of whatever state was left over, then SliderTap
    /// spawns the first cinematic.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        _bloodLustMeter.gameObject.SetActive(false);
        _uiBonusSlider.gameObject.SetActive(false);
        _cinematicRoot.SetActive(false);

        _fadeBlackToUIComplete = false;
        // Input is locked until this fade calls back, even though SliderTap is entered immediately
        // below.
        UIManager._instance.FadeBlackToUI(_fadeFromBlackTime, OnFadeBlackToUIComplete);
        SetState(State.SliderTap);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// A null design is replaced by the one for the current episode, but only when game state
    /// exists.
    /// </summary>
    public void StartBonusKill(Victims.VictimDesign victimDesign)
    {
        SetMode(Mode.BonusKill);
        _victimDesign = victimDesign;
        if (GameState.GameStateBehaviour.Instance != null && _victimDesign == null)
        {
            _victimDesign = GameState.GameStateBehaviour.Instance.GetVictimDesign(GetEpisodeID());
        }

        Show();
        
    }

    /// <summary>
    /// Mode is set before Show so that anything Show triggers sees the marathon mode, and the
    /// weapon randomizer restarts for the new run.
    /// </summary>
    public void StartMurderMarathon()
    {
        SetMode(Mode.MurderMarathon);
        Show();
        _weaponRandomizer.Reset();

        var prevMurderMarathonMusic = _currentMurderMarathonMusic;
        _currentMurderMarathonMusic = AudioManagerBehaviour.Instance.PlayMurderMarathonMusic();

        // On the first marathon the previous value is null, so the song info always shows.
        if(_currentMurderMarathonMusic != prevMurderMarathonMusic)
        {
            _animator.SetTrigger(_animTrigger_ShowSongInfo);
        }

        _musicInfo.sprite = _currentMurderMarathonMusic._infoSprite;
    }

    public void SetBonusKillMusic(Config.FinalKillConfig.BonusKillMusic bonusKillMusic)
    {
        _bonusKillMusic = bonusKillMusic;
    }
    
    /// <summary>
    /// Idle and any state without a case do nothing per frame.
    /// </summary>
    public void Update()
    {
        switch (_state)
        {
            case State.SliderTap:
                UpdateState_SliderTap();
                break;
            case State.HandleHit:
                UpdateState_HandleHit();
                break;
            case State.HandleMiss:
                UpdateState_HandleMiss();
                break;
            case State.MurderMarathonHitBloodTransition:
                UpdateState_MurderMarathonHitBloodTransition();
                break;
            case State.MurderMarathonKillCount:
                UpdateState_MurderMarathonKillCount();
                break;
            case State.FillBloodLust:
                UpdateState_FillBloodLust();
                break;
            case State.ShowAdChoice:
                UpdateState_ShowAdChoice();
                break;
            case State.ShowAd:
                UpdateState_ShowAd();
                break;
            case State.AdsDisabledGiveExtraCurrensy:
                UpdateState_AdsDisabledGiveExtraCurrensy();
                break;
            case State.FillDoubleBloodLust:
                UpdateState_FillDoubleBloodLust();
                break;
            case State.RewardReveal:
                UpdateState_RewardReveal();
                break;
            case State.Dismiss:
                UpdateState_Dismiss();
                break;
            case State.Complete:
                UpdateState_Complete();
                break;
            case State.EndMurderMarathon:
                UpdateState_EndMurderMarathon();
                break;
        }
    }

    /// <summary>
    /// Entry hooks may call SetState themselves (ShowAd when no ad is ready, EndMurderMarathon
    /// going to Idle), nesting a full exit/entry pass inside this one.
    /// </summary>
    private void SetState(State state)
    {
        switch (_state)
        {
            case State.SliderTap:
                OnExitState_SliderTap();
                break;
            case State.HandleHit:
                OnExitState_HandleHit();
                break;
            case State.HandleMiss:
                OnExitState_HandleMiss();
                break;
            case State.MurderMarathonHitBloodTransition:
                OnExitState_MurderMarathonHitBloodTransition();
                break;
            case State.MurderMarathonKillCount:
                OnExitState_MurderMarathonKillCount();
                break;
            case State.FillBloodLust:
                OnExitState_FillBloodLust();
                break;
            case State.ShowAdChoice:
                OnExitState_ShowAdChoice();
                break;
            case State.ShowAd:
                OnExitState_ShowAd();
                break;
            case State.AdsDisabledGiveExtraCurrensy:
                OnExitState_AdsDisabledGiveExtraCurrensy();
                break;
            case State.FillDoubleBloodLust:
                OnExitState_FillDoubleBloodLust();
                break;
            case State.RewardReveal:
                OnExitState_RewardReveal();
                break;
            case State.Dismiss:
                OnExitState_Dismiss();
                break;
            case State.Complete:
                OnExitState_Complete();
                break;
            case State.EndMurderMarathon:
                OnExitState_EndMurderMarathon();
                break;
        }

        _state = state;

        switch (_state)
        {
            case State.SliderTap:
                OnEnterState_SliderTap();
                break;
            case State.HandleHit:
                OnEnterState_HandleHit();
                break;
            case State.HandleMiss:
                OnEnterState_HandleMiss();
                break;
            case State.MurderMarathonHitBloodTransition:
                OnEnterState_MurderMarathonHitBloodTransition();
                break;
            case State.MurderMarathonKillCount:
                OnEnterState_MurderMarathonKillCount();
                break;
            case State.FillBloodLust:
                OnEnterState_FillBloodLust();
                break;
            case State.ShowAdChoice:
                OnEnterState_ShowAdChoice();
                break;
            case State.ShowAd:
                OnEnterState_ShowAd();
                break;
            case State.AdsDisabledGiveExtraCurrensy:
                OnEnterState_AdsDisabledGiveExtraCurrensy();
                break;
            case State.FillDoubleBloodLust:
                OnEnterState_FillDoubleBloodLust();
                break;
            case State.RewardReveal:
                OnEnterState_RewardReveal();
                break;
            case State.Dismiss:
                OnEnterState_Dismiss();
                break;
            case State.Complete:
                OnEnterState_Complete();
                break;
            case State.EndMurderMarathon:
                OnEnterState_EndMurderMarathon();
                break;
        }
    }

    /// <summary>
    /// Resets every per-run counter, so a new bonus kill or marathon starts at modifier 1 with no
    /// streaks and no easy hit pending.
    /// </summary>
    private void SetMode(Mode mode)
    {
        _mode = mode;
        _hitStreak = 0;
        _missStreak = 0;
        _difficultyModifier = 1;
        _oneEasyHit = false;
    }

    /// <summary>
    /// Falls back to the first episode of the first series, so Series[0].Episodes[0] must exist
    /// when no episode has been played.
    /// </summary>
    private string GetEpisodeID()
    {
        // MurderMarathon mode sometimes triggers without being in an episode
        // In that case we choose the 1st episode
        return GameStateBehaviour.Instance.UIGameModel.LastPlayedEpisode != null ? GameStateBehaviour.Instance.UIGameModel.LastPlayedEpisode.ID : GameStateBehaviour.Instance.UIGameModel.Series[0].Episodes[0].ID;
    }

    // Pick a random weapon for the bonus kill animation
    // We only pick weapons the person has unlocked (Quantity > 0)
    private WeaponUIModel GetLeastUsedRandomWeapon()
    {
        // Rebuilt on each call from the owned weapons; the randomizer then chooses among them.
        List<WeaponUIModel> weapons = new List<WeaponUIModel>();

        // filter for unlockedweapons
        foreach (WeaponUIModel weapon in GameStateBehaviour.Instance.UIGameModel.Weapons)
        {
            if (weapon.Quantity > 0)
            {
                weapons.Add(weapon);
            }
        }

        return _weaponRandomizer.RandomValue(weapons);
    }

    /// <summary>
    /// Picks weapon and cinematic prefab by mode and gore setting: marathon with gore uses a random
    /// owned weapon, bonus kill with gore uses the current weapon, and no gore always uses unarmed.
    /// Marathon also reloads the victim design on every round. It then replaces any existing
    /// cinematic with a new instance under _cinematicRoot.
    /// </summary>
    private void SpawnCinematic()
    {
        if (_mode == Mode.MurderMarathon)
        {
            _victimDesign = GameStateBehaviour.Instance.GetVictimDesign(GetEpisodeID());
            if (GameStateBehaviour.Instance.Settings.GoreOn.Value)
            {
                WeaponUIModel weapon = GetLeastUsedRandomWeapon();
                
                // Logs only when a non-unarmed weapon has no animations; the unarmed weapon is
                // allowed to have none.
                if(weapon.BonusKillAnimations.Length == 0 && weapon != GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon)
                {
                    Debug.LogError($"Error: randomly chose weapon: [{LocalizationManager.Instance.Translate(weapon.Name_BabelID)}] but it had no animations!!! so we're using an unarmed anim...");
                }

                // Use the unarmed animation to prevent crashing the game if any weapon is missing an animation
                _cinematicPrefab = weapon.BonusKillAnimations.Length > 0 ? GameStateBehaviour.Instance.UIGameModel.GetRandomBonusKillCinematicForWeapon(weapon) : GameStateBehaviour.Instance.UIGameModel.GetRandomBonusKillCinematic();
                _weapon = weapon.BonusKillAnimations.Length > 0 ? weapon : GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon;
            }
            else
            {
                _weapon = GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon;
                _cinematicPrefab = GameStateBehaviour.Instance.UIGameModel.GetRandomBonusKillCinematic();
            }

        }
        else if (GameStateBehaviour.Instance.Settings.GoreOn.Value)
        {
            _weapon = GameStateBehaviour.Instance.UIGameModel.CurrentWeapon;
            _cinematicPrefab = GameStateBehaviour.Instance.UIGameModel.GetRandomBonusKillCinematicForCurrentWeapon();
        }
        else
        {
            _weapon = GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon;
            _cinematicPrefab = GameStateBehaviour.Instance.UIGameModel.GetRandomBonusKillCinematic();
        }

        // Runs before the null check, so a missing prefab still removes the previous round's
        // cinematic.
        CleanUpCinematic();

        if (_cinematicPrefab == null)
        {
            return;
        }

        GameObject cinematic = GameObject.Instantiate(_cinematicPrefab);
        cinematic.transform.SetParent(_cinematicRoot.transform);
        cinematic.transform.localPosition = Vector3.zero;
        cinematic.transform.localRotation = Quaternion.identity;
        // The prefab root must carry a BonusKillCinematic component, since Initialize is called on
        // the result without a check.
        _bonusKillCinematic = cinematic.GetComponent<BonusKillCinematic>();
        _bonusKillCinematic.Initialize(_victimDesign, _weapon);

        // With filters off the scene switches to normal colour at once (blend time 0); with
        // filters on it switches over time on a hit instead.
        if(!GameStateBehaviour.Instance.Settings.ColorFiltersOn.Value)
        {
            _bonusKillCinematic.BlendColorModeToNormal(_colorSettingsNormal, 0);
        }
    }

    public bool IsCutSceneRunning()
    {
        return _bonusKillCinematic != null;
    }

    /// <summary>
    /// Uses modifier 1 for an easy-hit round, otherwise the accumulated difficulty; in bonus-kill
    /// mode that is always 1 because only marathon rounds change it.
    /// </summary>
    private void OnEnterState_SliderTap()
    {
        SpawnCinematic();

        _tapPressed = false;
        _animator.SetTrigger(_animTrigger_ShowSlider);
        _uiBonusSlider.StartBounce(_oneEasyHit ? 1 : _difficultyModifier);

        if (_bonusKillCinematic)
        {
            _bonusKillCinematic.PlayIdle();
        }
    }
    
    /// <summary>
    /// Input is accepted only while this screen is enabled and neither the controller-disconnect
    /// popup nor the generic popup is open.
    /// </summary>
    private bool HasFocus()
    {
        // Are we enabled?
        if (!IsEnabled()) return false;
        
        // Is another modal opened?
        if (UIManager._instance._controllerDisconnectPopup.IsEnabled()) return false;
        if (UIManager._instance._genericPopup.IsEnabled()) return false;
        
        return true;
    }

    /// <summary>
    /// Either a screen touch or the Confirm action counts as a tap; both are ignored while HasFocus
    /// is false.
    /// </summary>
    private bool GetNextTouchDown()
    {
        if (!HasFocus()) return false;
        return UIManager._instance.GetNextTouchDown()
               || InputManager._instance.GetActionDown(InputManager.Action.Confirm);

    }

    /// <summary>
    /// Waits for the fade to finish, then accepts the first tap; later taps in the same round are
    /// ignored through _tapPressed.
    /// </summary>
    private void UpdateState_SliderTap()
    {
        if (_tapPressed)
        {
            return;
        }

        if(!_fadeBlackToUIComplete)
        {
            return;
        }
        
        if (GetNextTouchDown())
        {
            BonusSlider_OnTapPressed(false);
        }
    }

    private void OnFadeBlackToUIComplete()
    {
        _fadeBlackToUIComplete = true;
    }

    /// <summary>
    /// The tween is killed first so IsSuccesful judges the slider where the tap stopped it.
    /// </summary>
    private void BonusSlider_OnTapPressed(bool forceFail = false)
    {
        _tapPressed = true;

        _uiBonusSlider.KillTween();

        bool isHit = _uiBonusSlider.IsSuccesful();
        SetState(isHit ? State.HandleHit : State.HandleMiss);
    }

    private void OnExitState_SliderTap()
    {
    }

    /// <summary>
    /// Plays the hit on the cinematic if one exists and starts the colour blend back to normal when
    /// filters are on.
    /// </summary>
    private void OnEnterState_HandleHit()
    {
        _animator.SetTrigger(_animTrigger_ShowHit);

        if (_bonusKillCinematic)
        {
            _bonusKillCinematic.PlayHit();
            if(GameStateBehaviour.Instance.Settings.ColorFiltersOn.Value)
            {
                _bonusKillCinematic.BlendColorModeToNormal(_colorSettingsNormal, _colorSettingsBlendTime);
            }
        }

        // Incremented before the analytics call, so the first hit reports "1".
        _hitStreak++;

        GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.BonusGame_Hit, _hitStreak.ToString());

        // Skipped when no victim design is set, since the check reads its FinalVictimText.
        if(_victimDesign != null)
        CheckIf3NamedVictimsAchievementTriggered(_victimDesign);
    }

    /// <summary>
    /// True only when animator layer 0 is not mid-transition and its current state is named
    /// _animState_Idle.
    /// </summary>
    private bool IsAnimationIdle()
    {
        return !_animator.IsInTransition(0) &&
        _animator.GetCurrentAnimatorStateInfo(0).IsName(_animState_Idle);
    }

    private void UpdateState_HandleHit()
    {
        HandleHitAndMiss();
    }
    

    private void OnExitState_HandleHit()
    {
    }

    private void OnEnterState_HandleMiss()
    {
        _missStreak++;

        GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.BonusGame_Miss, _missStreak.ToString());

        _animator.SetTrigger(_animTrigger_ShowMiss);

        if (_bonusKillCinematic)
        {
            _bonusKillCinematic.PlayMiss();
        }
    }

    private void UpdateState_HandleMiss()
    {
        HandleHitAndMiss();
    }
    
    private void OnExitState_HandleMiss()
    {
    }
    
    /// <summary>
    /// Shared by hit and miss. It waits until the cinematic stops and the animator is idle, then
    /// routes by mode. Bonus kill always goes to FillBloodLust. Marathon either starts another
    /// round or, with misses 2 &gt;= limit 2 (for example after hit, miss, hit, miss), shows the
    /// kill count.
    /// </summary>
    private void HandleHitAndMiss()
    {
        if (_bonusKillCinematic && _bonusKillCinematic.IsPlaying())
        {
            return;
        }

        if (!IsAnimationIdle())
        {
            return;
        }

        if (_mode == Mode.BonusKill)
        {
            SetState(State.FillBloodLust);
        }
        else if (_mode == Mode.MurderMarathon)
        {
            if (_missStreak >= _murderMarathonMissesToEndMode)
            {
                SetState(State.MurderMarathonKillCount);
            }
            else
            {
                SetState(State.MurderMarathonHitBloodTransition);
            }
        }
    }

    /// <summary>
    /// Clears the flag and starts the shared blood transition; its callback sets the flag, and the
    /// update then re-enters SliderTap.
    /// </summary>
    private void OnEnterState_MurderMarathonHitBloodTransition()
    {
        _murderMarathonHitBloodTransitionBloodTransitionTrigger = false;
        UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntroNoText(OnEnterState_MurderMarathonHitBloodTransitionBloodTransitionTrigger);
    }

    private void OnEnterState_MurderMarathonHitBloodTransitionBloodTransitionTrigger()
    {
        _murderMarathonHitBloodTransitionBloodTransitionTrigger = true;
    }

    private void UpdateState_MurderMarathonHitBloodTransition()
    {
        if (!_murderMarathonHitBloodTransitionBloodTransitionTrigger)
        {
            return;
        }

        SetState(State.SliderTap);
    }

    /// <summary>
    /// Runs before the next SliderTap entry, so the easy-hit result and new difficulty apply to
    /// that round's bounce. The easy-hit roll happens only once hits reach the configured minimum;
    /// below that, _oneEasyHit keeps its earlier value. Example: with a 0.2 chance, a roll of 0.15
    /// makes the round easy and leaves difficulty unchanged.
    /// </summary>
    private void OnExitState_MurderMarathonHitBloodTransition()
    {
        if (_hitStreak >= GameStateBehaviour.Instance.UIGameModel.MurderMarathonOneEashMinRoundsBeforeActive)
        {
            float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
            _oneEasyHit = randomValue <= GameStateBehaviour.Instance.UIGameModel.MurderMarathonOneEashHitChance;
        }
        
        if (!_oneEasyHit)
        {
            _difficultyModifier *= GameStateBehaviour.Instance.UIGameModel.MurderMarathonDifficultyModifier;
        }
    }

    /// <summary>
    /// Removes the cinematic, shows the final hit count and plays the sound of the same tier as the
    /// judgement text.
    /// </summary>
    private void OnEnterState_MurderMarathonKillCount()
    {
        CleanUpCinematic();
        
        _animator.SetTrigger(_animTrigger_MurderMarathonKillCount);
        _murderMarathonKillCountValue.text = _hitStreak.ToString();
        _murderMarathonKillCountJudgement.text = LocalizationManager.Instance.Translate(FindKillScoreJudgementLocID());

        AudioManagerBehaviour.Instance.PlayUiSound(_murderMarathonScoreLocIds[FindKillScoreJudgementLocIndex()]._sound);

        GameStateBehaviour.Instance.Analytics.MenuInteraction(PopupType.ToString(), AnalyticsClient.AnalyticsClientManager.MenuInteractionType.MurderMarathon_Streak, _hitStreak.ToString());
    }

    /// <summary>
    /// The meter fill begins only after the kill count animation returns to idle.
    /// </summary>
    private void UpdateState_MurderMarathonKillCount()
    {
        if (!IsAnimationIdle())
        {
            
            return;
        }

        SetState(State.FillBloodLust);
    }

    /// <summary>
    /// Hides the meter before FillBloodLust shows it again, and hides the completion panel.
    /// </summary>
    private void OnExitState_MurderMarathonKillCount()
    {
        _bloodLustMeter.gameObject.SetActive(false);
        _panel_MurderMarathonComplete.SetActive(false);
    }

    /// <summary>
    /// Ends the wait set by InitFillBloodLust and gives the meter the gain computed for the current
    /// fill, plus whether a loot drop is pending.
    /// </summary>
    public void OnAddValueNowCallback()
    {
        _fillBloodLustWaitingForAddValueNowCallback = false;
        _bloodLustMeter.AddValue(_bloodToAdd, GameStateBehaviour.Instance.UIGameModel.IsLootDropPending);
    }

    /// <summary>
    /// Records the run's result in the game model and reads meter values from before and after it.
    /// The meter is reset to the "before" values and told to add the difference; e.g. before 0.25
    /// and after 0.6 gives _bloodToAdd 0.35. It also decides the follow-up when no loot drops:
    /// without any purchase an ad may be offered, and with a purchase extra currency may be given.
    /// Otherwise the flow ends with Dismiss or EndMurderMarathon.
    /// </summary>
    private void OnEnterState_FillBloodLust()
    {
        BloodlustFillUIModel modelData = null;

        if (_mode == Mode.BonusKill)
        {
            if(_bonusKillMusic != null)
            {
                AudioManagerBehaviour.Instance.PlayFinalKillMusic(_bonusKillMusic._finale, false, true);
                Config.FinalKillConfig finalKillConfig = GameStateBehaviour.Instance.FinalKillConfig;
                AudioManagerBehaviour.Instance.FadeInFinalKillMusic(finalKillConfig._musicFadeTime, false);
            }
            // Passes whether the slider hit, as judged at the stopped position.
            modelData = GameStateBehaviour.Instance.UIGameModel.FinishBonusKill(_uiBonusSlider.IsSuccesful());
        }
        else if (_mode == Mode.MurderMarathon)
        {
            modelData = GameState.GameStateBehaviour.Instance.UIGameModel.PlayedMurderMarathon(_hitStreak);
        }

        _bloodLustMeter._value = modelData.NormalizedBefore;
        _bloodLustMeter._level = modelData.BloodlustRankBefore;

        Debug.Log("Bloodlust rank before : " + modelData.BloodlustRankBefore);
        Debug.Log("Bloodlust rank after : " + modelData.BloodlustRankAfter);

        _bloodToAdd = modelData.NormalizedAfter - modelData.NormalizedBefore;

        bool isMurderMarathon = _mode == Mode.MurderMarathon;

        if (!GameStateBehaviour.Instance.UIGameModel.IsAnyProductPurchased())
        {
            _fillBloodLustNextStateIfNoLoot = GameStateBehaviour.Instance.UIGameModel.ShouldOfferAdNow(isMurderMarathon) ? State.ShowAdChoice : _mode == Mode.BonusKill ? State.Dismiss : State.EndMurderMarathon;
        }
        else
        {
            _fillBloodLustNextStateIfNoLoot = GameStateBehaviour.Instance.UIGameModel.ShouldGiveExtraCurrencyNow(_hitStreak, isMurderMarathon) ? State.AdsDisabledGiveExtraCurrensy : _mode == Mode.BonusKill ? State.Dismiss : State.EndMurderMarathon;
        }

        // Fade-in version of the meter animation; the double fill later uses the version without
        // it.
        InitFillBloodLust(true);
    }

    private void UpdateState_FillBloodLust()
    {
        UpdateFillBloodLust(State.RewardReveal, _fillBloodLustNextStateIfNoLoot);
    }

    private void OnExitState_FillBloodLust()
    {
        
    }

    /// <summary>
    /// Taps are ignored for this many unscaled seconds after the meter starts filling, so a tap
    /// right at the start cannot skip it.
    /// </summary>
    public float _fillBloodLust_TimeToWaitBeforeSkipable = 0.5f;
    private float _fillBloodLust_TimeRemainingBeforeSkipable;

    /// <summary>
    /// Removes the cinematic, restarts the skip grace period and the post-fill delay, and blocks
    /// updates until OnAddValueNowCallback.
    /// </summary>
    private void InitFillBloodLust(bool fadeIn)
    {
        CleanUpCinematic();
        
        _fillBloodLust_TimeRemainingBeforeSkipable = _fillBloodLust_TimeToWaitBeforeSkipable;

        _animator.SetTrigger(fadeIn ? _animTrigger_ShowBloodLust : _animTrigger_ShowBloodLust_NoFadeIn);
        _bloodLustMeter.gameObject.SetActive(true);

        _delayLeftAfterBloodLustFilled = _delayAfterBloodLustFilled;
        _fillBloodLustWaitingForAddValueNowCallback = true;
    }

    /// <summary>
    /// Checks run in order: wait for the meter's add call, then for the grace period to pass. A tap
    /// then skips straight to completion even if the meter is still filling. Without a tap it waits
    /// for the meter to finish, for the animator to be idle and for the post-fill delay before
    /// moving on.
    /// </summary>
    private void UpdateFillBloodLust(State lootDropping, State noLootDropping)
    {
        if (_fillBloodLustWaitingForAddValueNowCallback) return;

        _fillBloodLust_TimeRemainingBeforeSkipable -= Time.unscaledDeltaTime;
        if (_fillBloodLust_TimeRemainingBeforeSkipable > 0) return;
        
        var nextInput = GetNextTouchDown();
        if (nextInput)
        {
            HandleFillBloodlustComplete(lootDropping, noLootDropping);
            return;
        }

        // do we have more to fill?
        if (!_bloodLustMeter.IsComplete())
        {
            return;
        }

        // wait for animation to finish
        if (!IsAnimationIdle())
        {
            return;
        }

        // wait for delay period
        if (_delayLeftAfterBloodLustFilled > 0)
        {
            _delayLeftAfterBloodLustFilled -= Time.unscaledDeltaTime;
            return;
        }

        HandleFillBloodlustComplete(lootDropping, noLootDropping);
    }

    /// <summary>
    /// Reads the pending loot flag when the fill ends, not when it started; the meter is hidden
    /// only on the loot path, before the reward reveal.
    /// </summary>
    private void HandleFillBloodlustComplete(State lootDropping, State noLootDropping)
    {
        if (GameStateBehaviour.Instance.UIGameModel.IsLootDropPending)
        {
            _bloodLustMeter.gameObject.SetActive(false);
            SetState(lootDropping);
        }
        else
        {
            SetState(noLootDropping);
        }
    }

    /// <summary>
    /// Queues a question popup with confirm and cancel answers; the update waits for
    /// OnMotherMessageDismissedEvent.
    /// </summary>
    private void OnEnterState_ShowAdChoice()
    {
        _motherMessageDismissed = false;
        UIManager._instance._motherMessagePopup.QueueMessage(_motherMessageBloodLustLocId, _motherMessageBloodLustEmote, _motherMessageBloodLustResponseConfirmLocId, _motherMessageResponseConfirmEmote, _motherMessageBloodLustResponseCancelLocId, _motherMessageResponseCancelEmote, false, OnMotherMessageDismissedEvent);
    }

    private void OnMotherMessageDismissedEvent(UIMotherMessagePopup.Message message,
        UIMotherMessagePopup.Message.DismissState dismissState)
    {
        _motherMessageDismissed = true;
        UIManager._instance._motherMessagePopup.ClearQueueAndHide();

        // ConfirmClicked is the confirm answer that leads to showing the ad. Any other dismissal,
        // including cancel, ends the flow for the current mode.
        _stateAfterMotherMessageDismissed = dismissState == UIMotherMessagePopup.Message.DismissState.ConfirmClicked ? State.ShowAd : _mode == Mode.BonusKill ? State.Dismiss : State.EndMurderMarathon;
        // The chosen state is applied only after this delay has run out in
        // UpdateState_ShowAdChoice.
        _delayLeftAfterMotherMessageDismissed = _delayAfterMotherMessageDismissed;
    }

    private void UpdateState_ShowAdChoice()
    {
        if(!_motherMessageDismissed)
        {
            return;
        }

        if(_delayLeftAfterMotherMessageDismissed > 0)
        {
            _delayLeftAfterMotherMessageDismissed -= Time.unscaledDeltaTime;
            return;
        }

        SetState(_stateAfterMotherMessageDismissed);
    }

    private void OnExitState_ShowAdChoice()
    {
    }

    /// <summary>
    /// If no ad is ready, the not-ready result is logged and the flow leaves at once from inside
    /// this entry hook.
    /// </summary>
    private void OnEnterState_ShowAd()
    {
        if(AdManager.Instance.IsReady(AdManager.Placement.BonusGame))
        {
            AdManager.Instance.Show(AdManager.Placement.BonusGame, OnAdResultCallback);
            GameStateBehaviour.Instance.Analytics.AdInteraction(_mode == Mode.BonusKill ? AnalyticsClient.AnalyticsClientManager.AdType.BonusGame : AnalyticsClient.AnalyticsClientManager.AdType.MurderMarathon, AnalyticsClient.AnalyticsClientManager.AdInteractionType.Show);
        }
        else
        {
            GameStateBehaviour.Instance.Analytics.AdInteraction(_mode == Mode.BonusKill ? AnalyticsClient.AnalyticsClientManager.AdType.BonusGame : AnalyticsClient.AnalyticsClientManager.AdType.MurderMarathon, AnalyticsClient.AnalyticsClientManager.AdInteractionType.NotReady);
            SetState(_mode == Mode.BonusKill ? State.Dismiss : State.EndMurderMarathon);
        }
        
    }

    /// <summary>
    /// On a finished ad the state changes first and the second meter fill is set up afterwards.
    /// This order works because the entry hook only starts the animation and sets the wait flag,
    /// and _bloodToAdd is read later in OnAddValueNowCallback. Any result other than finished,
    /// including skipped, ends the flow for the current mode.
    /// </summary>
    private void OnAdResultCallback(AdManager.Status result)
    {
        if(result == AdManager.Status.Finished)
        {
            SetState(State.FillDoubleBloodLust);
            BloodlustFillUIModel doubleModel = GameStateBehaviour.Instance.UIGameModel.WatchedAd();
            _bloodToAdd = doubleModel.NormalizedAfter - doubleModel.NormalizedBefore;
            _bloodLustMeter._value = doubleModel.NormalizedBefore;
            _bloodLustMeter._level = doubleModel.BloodlustRankBefore;

            GameStateBehaviour.Instance.Analytics.AdInteraction(_mode == Mode.BonusKill ? AnalyticsClient.AnalyticsClientManager.AdType.BonusGame : AnalyticsClient.AnalyticsClientManager.AdType.MurderMarathon, AnalyticsClient.AnalyticsClientManager.AdInteractionType.Finished);
        }
        else
        {
            GameStateBehaviour.Instance.Analytics.AdInteraction(_mode == Mode.BonusKill ? AnalyticsClient.AnalyticsClientManager.AdType.BonusGame : AnalyticsClient.AnalyticsClientManager.AdType.MurderMarathon, result == AdManager.Status.Skipped ? AnalyticsClient.AnalyticsClientManager.AdInteractionType.Skipped : AnalyticsClient.AnalyticsClientManager.AdInteractionType.Failed);
            SetState(_mode == Mode.BonusKill ? State.Dismiss : State.EndMurderMarathon);
        }
    }

    /// <summary>
    /// Nothing to poll; OnAdResultCallback or the entry hook leaves this state.
    /// </summary>
    private void UpdateState_ShowAd()
    {
        
    }

    private void OnExitState_ShowAd()
    {
        
    }

    /// <summary>
    /// Queues a popup with only a confirm answer and a message picked from the pool; its dismiss
    /// callback drives the next step.
    /// </summary>
    private void OnEnterState_AdsDisabledGiveExtraCurrensy()
    {
        _motherMessageDismissed = false;
        UIManager._instance._motherMessagePopup.QueueMessage(_motherMessageGiveExtraBloodLustLocIdRandomizer.RandomValue(_motherMessageGiveExtraBloodLustLocIds), _motherMessageBloodLustEmote,
            _motherMessageGiveExtraBloodLustResponseConfirmLocId, _motherMessageResponseConfirmEmote, false,
            AdsDisabledGiveExtraCurrensy_OnMotherMessageDismissedEvent);
    }

    /// <summary>
    /// Nothing to poll; the popup callback leaves this state.
    /// </summary>
    private void UpdateState_AdsDisabledGiveExtraCurrensy()
    {
        
    }

    private void OnExitState_AdsDisabledGiveExtraCurrensy()
    {
        
    }

    /// <summary>
    /// Any dismissal grants the WatchedAd gain, unlike the ad offer, where only confirm leads on;
    /// the meter values are set before the second fill starts.
    /// </summary>
    private void AdsDisabledGiveExtraCurrensy_OnMotherMessageDismissedEvent(UIMotherMessagePopup.Message message, UIMotherMessagePopup.Message.DismissState dismissState)
    {
        _motherMessageDismissed = true;
        UIManager._instance._motherMessagePopup.ClearQueueAndHide();

        BloodlustFillUIModel doubleModel = GameStateBehaviour.Instance.UIGameModel.WatchedAd();
        _bloodToAdd = doubleModel.NormalizedAfter - doubleModel.NormalizedBefore;
        _bloodLustMeter._value = doubleModel.NormalizedBefore;
        _bloodLustMeter._level = doubleModel.BloodlustRankBefore;
        SetState(State.FillDoubleBloodLust);
    }

    /// <summary>
    /// Reuses the fill setup without the fade-in animation.
    /// </summary>
    private void OnEnterState_FillDoubleBloodLust()
    {
        InitFillBloodLust(false);
    }

    /// <summary>
    /// The follow-ups are fixed here, so a second fill never offers another ad or extra currency.
    /// </summary>
    private void UpdateState_FillDoubleBloodLust()
    {
        if (_mode == Mode.BonusKill)
        {
            UpdateFillBloodLust(State.RewardReveal, State.Dismiss);
        }
        else if (_mode == Mode.MurderMarathon)
        {
            UpdateFillBloodLust(State.RewardReveal, State.EndMurderMarathon);
        }
    }

    private void OnExitState_FillDoubleBloodLust()
    {
        
    }

    private void OnEnterState_RewardReveal()
    {
        _animator.SetTrigger(_animTrigger_ShowRewardReveal);
    }

    // called from animation
    public void AnimEvent_ShowRewardReveal()
    {
        List<WeaponUIModel> lootDrops = GameStateBehaviour.Instance.UIGameModel.GetWeaponLootDrop();
        UIManager._instance._rewardRevealPopup.ShowRewardDrop(lootDrops);
    }

    private void UpdateState_RewardReveal()
    {
        if (!UIManager._instance._rewardRevealPopup.IsEnabled() ||
            !UIManager._instance._rewardRevealPopup.IsComplete())
        {
            return;
        }

        if (_mode == Mode.BonusKill)
        {
            SetState(State.Complete);
        }
        else if (_mode == Mode.MurderMarathon)
        {
            SetState(State.EndMurderMarathon);
        }
    }

    /// <summary>
    /// The reward popup is closed whichever state comes next.
    /// </summary>
    private void OnExitState_RewardReveal()
    {
        UIManager._instance._rewardRevealPopup.Hide();
    }

    private void OnEnterState_Dismiss()
    {
        _dismissSecondsLeftToAutoComplete = _dismissSecondsToAutoComplete;

        _animator.SetTrigger(_animTrigger_ShowDismiss);
    }

    /// <summary>
    /// A tap or the timeout moves on to Complete; the countdown uses unscaled time.
    /// </summary>
    private void UpdateState_Dismiss()
    {
        
        if (GetNextTouchDown())
        {
            SetState(State.Complete);
            return;
        }

        _dismissSecondsLeftToAutoComplete -= Time.unscaledDeltaTime;
        if (_dismissSecondsLeftToAutoComplete <= 0)
        {
            SetState(State.Complete);
        }
    }

    private void OnExitState_Dismiss()
    {
        _bloodLustMeter.gameObject.SetActive(false);
    }

    private string FindKillScoreJudgementLocID()
    {
        return _murderMarathonScoreLocIds[FindKillScoreJudgementLocIndex()]._locId;
    }

    /// <summary>
    /// Linear scan for the first tier whose _score is not below the hit streak. Example: thresholds
    /// 3, 10, 25 give index 0 for 0 to 3 kills, index 1 for 4 to 10, index 2 for 11 to 25, and the
    /// last index (2) for 26 or more.
    /// </summary>
    private int FindKillScoreJudgementLocIndex()
    {
        for (int i = 0; i < _murderMarathonScoreLocIds.Count; i++)
        {
            if (_hitStreak > _murderMarathonScoreLocIds[i]._score)
            {
                continue;
            }

            return i;
        }
        return _murderMarathonScoreLocIds.Count - 1;

    }

    /// <summary>
    /// Saves, moves to Idle from inside this entry hook, then notifies the UI manager, so the
    /// screen is already Idle when the marathon-end handling runs.
    /// </summary>
    private void OnEnterState_EndMurderMarathon()
    {
        _bloodLustMeter.gameObject.SetActive(false);
        if (GameStateBehaviour.Instance != null)
        {
            GameStateBehaviour.Instance.UIGameModel.TrySaveGame();
        }
        SetState(State.Idle);
        UIManager._instance.EndMurderMarathon();
    }

    private void UpdateState_EndMurderMarathon()
    {
        
    }

    private void OnExitState_EndMurderMarathon()
    {
        
    }

    /// <summary>
    /// Saves before the closing animation; the update waits for idle, and the exit hook sends the
    /// completion notice.
    /// </summary>
    private void OnEnterState_Complete()
    {
        if (GameStateBehaviour.Instance != null)
        {
            GameStateBehaviour.Instance.UIGameModel.TrySaveGame();
        }
        _animator.SetTrigger(_animTrigger_ShowComplete);
    }

    /// <summary>
    /// Complete only ever goes to Idle, so OnExitState_Complete runs once per completed bonus kill.
    /// </summary>
    private void UpdateState_Complete()
    {
        if (!IsAnimationIdle())
        {
            return;
        }

        SetState(State.Idle);
    }

    private void OnExitState_Complete()
    {
        UIManager._instance.OnBonusKillComplete();
    }
    
    /// <summary>
    /// Calls Cleanup on the cinematic before destroying its GameObject and clears the reference, so
    /// later checks see no cinematic; calling it with none spawned does nothing.
    /// </summary>
    private void CleanUpCinematic()
    {
        if (_bonusKillCinematic == null)
        {
            return;
        }
            
        _bonusKillCinematic.Cleanup();
        GameObject.Destroy(_bonusKillCinematic.gameObject);
        _bonusKillCinematic = null;  
    }

    /// <summary>
    /// Pairs a weapon with a usage count.
    /// </summary>
    public class RandomWeaonUsageCount
    {
        public int _count;
        public WeaponUIModel _weapon;

        public RandomWeaonUsageCount(int count, WeaponUIModel weapon)
        {
            _count = count;
            _weapon = weapon;
        }
    }
    
    /// <summary>
    /// Shows the info sprite of the marathon track chosen in StartMurderMarathon.
    /// </summary>
    [SerializeField]
    public UnityEngine.UI.Image _musicInfo;

    /// <summary>
    /// Marks each named final victim as killed through a game flag and reports the unique
    /// achievement once all three flags are set. Any exception is caught and logged, so the hit
    /// flow that calls this continues.
    /// </summary>
    private void CheckIf3NamedVictimsAchievementTriggered(Victims.VictimDesign victimDesign)
    {
        try
        {
            if (GameStateBehaviour.Instance != null)
            {
                Func<string, string> getFlagKey = (string k) => "fv_" + k;

                string[] namedVictims = { "final_suzi", "final_brock", "final_chad" };

                // Compared without regard to case; the flag key is built from FinalVictimText as
                // written.
                if (namedVictims.Any(lid => lid.ToLower() == victimDesign.FinalVictimText.ToLower()))
                {
                    var key = getFlagKey(victimDesign.FinalVictimText);
                    GameState.GameStateBehaviour.Instance.UIGameModel.SetFlag(key, true);
                }

                bool allAreTrue = namedVictims.All(lid => GameState.GameStateBehaviour.Instance.UIGameModel.GetFlag(getFlagKey(lid)) == true);
                if (allAreTrue && GameStateBehaviour.Instance != null)
                {
                    // The achievement is not reported while a hint solution is playing.
                    bool hideAchievements = (SolutionPlayerBehaviour.Instance != null && SolutionPlayerBehaviour.Instance.PlayingHint);

                    if (!hideAchievements)
                        GameStateBehaviour.Instance.SocialLiaison.ReportUniqueAchievement(Config.AchievementType.Kill3NamedVictims, false);
                }
            }
        }
        catch(Exception e)
        {
            Debug.Log($"Exception thrown checking Kill 3 Named Victims achievement: {e.Message}");
        }
    }
}
