/*
 * Declares an achievement source: it exposes achievement config, lists every runtime ID and the
 * ones already won, and marks a unique achievement type as won, returning a string.
 */
using System.Collections.Generic;
using Config;

namespace GameState.Connect.Achievements {
	public interface IAchiever {
		AchievementsConfig AchievementsConfig { get; }

		string[] GetAllAchievementRuntimeIDs();

		List< string > GetWonAchievementRuntimeIDs();

		string MarkUniqueAchievementWon(AchievementType type);
	}
}
