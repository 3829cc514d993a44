/*
 * Tells the mother message popup that its dismiss animation has finished whenever this animator
 * state exits.
 */
using UnityEngine;

public class AnimState_MotherMessageDismissComplete : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UIManager._instance._motherMessagePopup.AnimationEvent_DismissMessageComplete();
    }
}
