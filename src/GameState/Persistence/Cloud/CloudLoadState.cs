/*
 * Cloud load phases: idle, checking for an existing save game, or loading it.
 */
namespace GameState.Persistence.Cloud {
	public enum CloudLoadState {
		Idle,
		CheckingForExistingSaveGame,
		LoadingSaveGame
	}
}
