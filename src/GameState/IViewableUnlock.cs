/*
 * Pairs an unlock view state with a call that reports the unlock sequence as viewed.
 */
using GameState.UIModels;

namespace GameState {
	public interface IViewableUnlock {
		UnlockViewState UnlockViewState { get; }

		void UnlockSequenceViewed();
	}
}
