/*
 * Pairs a completion view state with a call that reports the completion sequence as viewed.
 */
using GameState.UIModels;

namespace GameState {
	public interface IViewableComplete {
		CompleteViewState CompleteViewState { get; }

		void CompleteSequenceViewed();
	}
}
