/*
 * Asks the mother message popup to reveal its next message once per run of this animator state:
 * when normalized time first reaches _normalizedTime or, failing that, at exit.
 */
using UnityEngine;

public class AnimState_MotherMessageReveal : StateMachineBehaviour
{
    public float _normalizedTime = 1.0f;

    bool _triggered;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _triggered = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_triggered)
            return;

        // Normalized time 1.0 means one full pass; in looping states it keeps rising above 1.
        if (stateInfo.normalizedTime < _normalizedTime)
            return;

        Trigger();     
    }

    void Trigger()
    {
        UIManager._instance._motherMessagePopup.AnimationEvent_RevealNextMessage();
        _triggered = true;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_triggered)
            return;

        Trigger();
    }
}
