/*
 * Completion view states read through IViewableComplete, with PendingCompleted sitting between
 * Incomplete and Completed.
 */
namespace GameState.UIModels {
	public enum CompleteViewState {
		Incomplete,
		PendingCompleted,
		Completed
	};
}
