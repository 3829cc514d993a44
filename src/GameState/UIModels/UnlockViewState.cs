/*
 * Unlock view states read through IViewableUnlock, with PendingUnlock sitting between Locked and
 * Unlocked.
 */
namespace GameState.UIModels {
	public enum UnlockViewState {
		Locked,
		PendingUnlock,
		Unlocked
	};
}
