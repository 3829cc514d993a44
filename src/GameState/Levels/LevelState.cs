/*
 * States a level runner reports, from awaiting setup and a level through play and pause to win,
 * skip, fail, leave and episode-end outcomes.
 */
namespace GameState.Levels {
	public enum LevelState {
		AwaitingSetup,
		AwaitingLevel,
		ReadyToPlay,
		InPlay,
		Paused,
		WonLevel,
		SkippedLevel,
		Failed,
		Left,
		EndingEpisode,
		WonEpisode
	}
}
