/*
 * Per-level progress; NotPlayedYet is the enum's default value.
 */
namespace GameState.Models {
	public enum LevelProgressState {
		NotPlayedYet,
		Open,
		Won,
		Skipped
	};
}
