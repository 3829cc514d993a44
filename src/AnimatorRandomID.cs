/*
 * On entering a state, sets an animator integer to a random index from 0 to _animationCount minus
 * 1.
 */
using UnityEngine;

public class AnimatorRandomID : StateMachineBehaviour
{
	public int _animationCount;
	public string _paramName;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetInteger(_paramName, Random.Range(0, _animationCount));
	}
}
