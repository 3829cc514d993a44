/*
 * Declares the platform social layer for leaderboard scores and achievements. With
 * queueAchievement set, a unique achievement can be held back and sent later through
 * ReportQueuedAchievements.
 */
using Config;

namespace GameState.Interfaces {
	public interface ISocial {
		bool IsConnected { get; }
		void ReportLeaderboardScore( LeaderboardType leaderboardType, int score );
		void ReportAnyWonAchievements();
		void ReportUniqueAchievement( AchievementType type, bool queueAchievement = false );
		void ReportQueuedAchievements();
		void ShowAchievementsUI();
		void ShowLeaderboardsUI();
		void ResetAchievements();
	}
}
