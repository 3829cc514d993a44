using UnityEngine;

/// <summary>
/// Washes the screen with blood and away again. StartTransition shows it and plays the transition
/// state; the callback runs once the blood covers the screen, at _bloodOnScreenNormalizedTime of
/// that state, and the popup hides itself when the state ends.
/// </summary>
public class UIBloodTransition : UIPopup
{
    public Animator _animator;
    public string _animTrigger_Transition = "Transition";
    public string _animState_Transition = "Transition";
    public float _bloodOnScreenNormalizedTime = 0.5f;

    private UIManager.OnTransitionCompleteEvent _onBloodOnScreenEvent;
    private bool _transitionPlaying;

    public virtual void StartTransition(UIManager.OnTransitionCompleteEvent onTransitionCompleteEvent)
    {
        _onBloodOnScreenEvent = onTransitionCompleteEvent;
        _transitionPlaying = false;

        Show();
        _animator.SetTrigger(_animTrigger_Transition);
    }

    private void Update()
    {
        if (_animator.IsInTransition(0))
        {
            return;
        }

        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(_animState_Transition))
        {
            _transitionPlaying = true;

            if (stateInfo.normalizedTime >= _bloodOnScreenNormalizedTime)
            {
                OnBloodOnScreen();
            }
        }
        else if (_transitionPlaying)
        {
            // A state too short to be seen past the blood point still calls back before hiding.
            OnBloodOnScreen();
            Hide();
        }
    }

    /// <summary>
    /// Calls back at most once per transition.
    /// </summary>
    private void OnBloodOnScreen()
    {
        if (_onBloodOnScreenEvent == null)
        {
            return;
        }

        UIManager.OnTransitionCompleteEvent onBloodOnScreenEvent = _onBloodOnScreenEvent;
        _onBloodOnScreenEvent = null;
        onBloodOnScreenEvent();
    }
}
