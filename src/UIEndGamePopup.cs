/// <summary>
/// Runs an end-game popup in two steps. In TheEnd it waits for its animator to reach the idle state
/// and then for a touch or Confirm, opens the credits popup, and moves to Credits, where Update
/// does nothing. When the credits popup raises its fade-out event, the handler subscribed in
/// OnEnable shows the title screen and hides this popup. Each enable resets the state to TheEnd,
/// and OnDisable removes the subscription.
/// </summary>
public class UIEndGamePopup : UIPopup
{
    public enum State
    {
        TheEnd,
        Credits
    }
    public UnityEngine.Animator _animator;
    public string _animState_Idle = "Idle";

    private State _state;

    protected override void OnEnable()
    {
        base.OnEnable();

        UIManager._instance._creditsPopup._onCreditsFadeoutTriggeredEvent += OnCreditsFadoutTriggered;

        _state = State.TheEnd;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        UIManager._instance._creditsPopup._onCreditsFadeoutTriggeredEvent -= OnCreditsFadoutTriggered;
    }

    private void Update()
    {
        switch (_state)
        {
            case State.TheEnd:
                {
                    if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_animState_Idle) == false)
                    {
                        return;
                    }

                    if (UIManager._instance.GetNextTouchDown() == false
                        && InputManager._instance.GetActionDown(InputManager.Action.Confirm) == false)
                    {
                        return;
                    }

                    UIManager._instance._creditsPopup.Show();

                    _state = State.Credits;
                }

                break;

            case State.Credits:
                break;
        }
    }

    private void OnCreditsFadoutTriggered()
    {
        UIManager._instance._titleScreen.Show();
        Hide();
    }
}
