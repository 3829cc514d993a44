/*
 * Runs the title screen's animated flow and routes the three menu buttons to the daily, story and
 * marathon screens. Each state change fires the animator trigger named after that state.
 * OnTitleScreenIdle returns the screen to Idle, and after a tween-out it opens the screen picked
 * by the last button. While idle, the screen offers a pending reward crate each frame, and Cancel
 * quits the application when no popup holds focus.
 */
using UnityEngine;

public class UITitleScreen : UITitleScreenBase
{
    public enum State
    {
        Idle,
        TweenInFromBoot,
        TweenIn,
        TweenOut,
        EyesGlow
    }

    private enum Selection
    {
        DailyDeath,
        Story,
        MurderMonthly,
    }

    /// <summary>
    /// Holds the button chosen before the tween-out; OnTitleScreenIdle reads it to pick the next
    /// screen.
    /// </summary>
    private Selection _selection;
    private State _state;

    public override void Initialize()
    {
        base.Initialize();

        SetState( State.Idle );
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // With no previous screen, the title is the first screen after boot, so the boot tween-in
        // plays instead of the normal one.
        if( UIManager._instance.PreviousScreen == null )
        {
            SetState( State.TweenInFromBoot );
        }
        else
        {
            SetState( State.TweenIn );
        }

        // The daily and marathon buttons appear only when the game model allows level select.
        _dailyDeathButton.gameObject.SetActive( GameState.GameStateBehaviour.Instance.UIGameModel.ShowLevelSelect );
        _murderMarathonButton.gameObject.SetActive( GameState.GameStateBehaviour.Instance.UIGameModel.ShowLevelSelect );
    }

    protected override void Update()
    {
        base.Update();

        if( _state == State.Idle )
        {
            MaybeShowRewardCrate();
        }

        if ( !HasFocus() )
            return;

        if ( InputManager._instance.GetActionDown(InputManager.Action.Cancel))
        {   
            Application.Quit();
        }
    }

    private bool ShouldShowDailyDeathIndicator()
    {
        return GameState.GameStateBehaviour.Instance.UIGameModel.IsDailyDeathLevelAvailable && GameState.GameStateBehaviour.Instance.UIGameModel.CurrentStreak >= 1;
    }

    private string GetBuildNumber()
    {
        return Application.version + " made with Unity " + Application.unityVersion;
    }

    /// <summary>
    /// Blocks further menu choices once a tween-out has started, so the first choice decides the
    /// next screen.
    /// </summary>
    private bool CanProgress() {
        if ( _state == State.TweenOut )
            return false;
        return true;
    }

    protected override void OnDailyDeathButtonClicked()
    {
        if ( !CanProgress() )
            return;

        _selection = Selection.DailyDeath;

        UIManager.PlayButtonClick();

        SetState(State.TweenOut);
    }

    protected override void OnPlayButtonClicked()
    {
        if ( !CanProgress() )
            return;
        
        _selection = Selection.Story;
        
        UIManager.PlayButtonClick();

        SetState(State.TweenOut);
    }

    protected override void OnMurderMarathonButtonClicked()
    {
        if ( !CanProgress() )
            return;
        
        _selection = Selection.MurderMonthly;

        UIManager.PlayButtonClick();

        SetState(State.TweenOut);
    }
    
    protected override void OnMaskButtonClicked() {
        base.OnMaskButtonClicked();

        // The base class counts debug presses before this check, so those are counted in any
        // state. The sound, glow and achievement count run only in Idle.
        if ( _state != State.Idle )
            return;

        AudioManagerBehaviour.Instance.PlayUiSound(_kikikimamama);
        
        SetState(State.EyesGlow);

        _maskPressCount++;

        // The achievement is reported when the count reaches exactly 13. Later presses go past 13
        // and do not report again.
        if( _maskPressCount == 13 &&
            GameState.GameStateBehaviour.Instance != null )
        {
            GameState.GameStateBehaviour.Instance.SocialLiaison.ReportUniqueAchievement( Config.AchievementType.ChChChHahHahHah, false );
        }
    }

    private void SetState(State state)
    {
        _state = state;
        
        switch(_state)
        {
        // Idle fires no trigger. Every other state's name must match an animator trigger.
        case State.Idle:
            break;
        case State.TweenInFromBoot:
        case State.TweenIn:
        case State.TweenOut:
        case State.EyesGlow:
            _animator.SetTrigger(_state.ToString());
            break;
        }
    }

    public void OnTitleScreenIdle()
    {
        if (_state == State.TweenInFromBoot)
        {
            _state = State.Idle;
        }
        else if (_state == State.TweenIn)
        {
            _state = State.Idle;
        }
        else if (_state == State.TweenOut)
        {
            _state = State.Idle;
        
            // The daily date is refreshed before the daily screen opens. Any selection other than
            // daily or marathon opens episode select.
            if (_selection == Selection.DailyDeath)
            {
                GameState.GameStateBehaviour.Instance.UIGameModel.UpdateCurrentDate();
                UIManager._instance._dailyDeathScreen.ShowFromTitleScreen();
            }
            else if (_selection == Selection.MurderMonthly)
            {
                UIManager._instance._murderMarathonScreen.Show();
            }
            else
            {
                UIManager._instance._episodeSelectScreen.Show();
            }
        }
        else if (_state == State.EyesGlow)
        {
            _state = State.Idle;
        }
        // The settings gear is turned on once the screen settles, but it is only shown if this
        // screen is active in the hierarchy.
        showSettingsGear = true;
        UIManager._instance._settingGear.gameObject.SetActive(gameObject.activeInHierarchy);
    }
}
