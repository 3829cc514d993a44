/*
 * Separates episodic levels from daily levels.
 */
namespace GameState.UIModels {
	public enum LevelType {
		Episodic,
		Daily
	}
}
