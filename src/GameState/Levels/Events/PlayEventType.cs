/*
 * Kinds of play events, from level setup and countdown through turns, kills and corpse placement
 * to the first player move.
 */
namespace GameState.Levels.Events {
	public enum PlayEventType {
		StartingLevelSetup,
		LevelSetupCompleted,
		StartingCountdownLevel,
		TurnCompleted,
		Kill,
		CorpsePlaced,
		FirstPlayerMove
	}
}
