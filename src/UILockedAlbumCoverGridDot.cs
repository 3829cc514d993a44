/*
 * Drives a grid dot's animator. Selection sets one bool, and the dot's state is shown by clearing
 * a bool for every state name and then setting the one that matches.
 */
using System;
using UnityEngine;

public class UILockedAlbumCoverGridDot : UIAlbumCoverGridDotBase
{
	public UILockedInterface _lockedInterface;
	public Animator _animator;

	public string animParam_Selected = "Selected";

	private UIEpisodeAlbumCoverItem.State _state;

	public override void OnInitializse(UIAlbumCoverItem uiAlbumCoverItem)
	{
		base.OnInitializse(uiAlbumCoverItem);
		_lockedInterface = uiAlbumCoverItem;
	}

	public override void Select(bool select, int index, int previousIndex, bool immediate)
	{
		if (_animator.isActiveAndEnabled)
		{
			_animator.SetBool(animParam_Selected, select);
		}

		SetState(_state);
	}

	public void SetState(UIEpisodeAlbumCoverItem.State state)
	{
		_state = state;

		// The state is kept even when the animator is inactive, so a later Select can apply it.
		if (!_animator.isActiveAndEnabled)
		{
			return;
		}

		var states = Enum.GetNames(typeof(UIEpisodeAlbumCoverItem.State));
		foreach (var stateName in states)
		{
			_animator.SetBool(stateName, false);
		}

		_animator.SetBool(state.ToString(), true);
	}
}
