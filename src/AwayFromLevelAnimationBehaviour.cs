using UnityEngine;
using Gameplay.Maps;
using GameState;

public class AwayFromLevelAnimationBehaviour : StateMachineBehaviour
{
    private ActorBehaviour _actor;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AnimationBehaviour animationBehaviour = animator.GetComponent<AnimationBehaviour>();
        // The actor is cached so that OnStateExit clears the flag on the same actor. An
        // AnimationBehaviour on the animator object is required.
        _actor = animationBehaviour.GetComponentInParent<ActorBehaviour>();
        _actor.IsAnimationRunning = true;
        if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog) Debug.Log("start");
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // Relies on OnStateEnter having run first, because _actor is only assigned there.
        _actor.IsAnimationRunning = false;
        if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog) Debug.Log("end");

    }
}
