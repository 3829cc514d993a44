/*
 * Calls the bonus screen's add-value callback once each time this animator state runs: when
 * normalized time first reaches _normalizedTime, or at exit if it never did.
 */
using UnityEngine;

public class AnimState_FillBloodLustAddValueNow : StateMachineBehaviour
{
    public float _normalizedTime = 1.0f;

    /// <summary>
    /// Cleared on enter; stops update and exit from firing a second time.
    /// </summary>
    bool _triggered;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _triggered = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_triggered)
            return;

        if (stateInfo.normalizedTime < _normalizedTime)
            return;

        Trigger();     
    }

    void Trigger()
    {
        UIManager._instance._bonusScreen.OnAddValueNowCallback();
        _triggered = true;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_triggered)
            return;

        Trigger();
    }
}
