/*
 * Implements ISocial by logging. IsConnected is always true, and scores and the leaderboard UI are
 * only logged. Achievements still go through the f13Achiever, so its won state changes as it would
 * with a real report. Unique achievements can be queued; ReportQueuedAchievements then logs and
 * clears them together.
 */
using System.Collections.Generic;
using Config;
using GameState.Achievements;
using GameState.Interfaces;
using UnityEngine;

namespace GameState.Mocks
{
    /// <summary>
    /// Stands in for the Google Play liaison in development: always connected, it logs what it
    /// would report.
    /// </summary>
    public class MockSocialLiaison : ISocial
    {
        private readonly f13Achiever _achiever;
        /// <summary>
        /// Keeps IDs in the order they were reported, duplicates included, until
        /// ReportQueuedAchievements empties it.
        /// </summary>
        private readonly List<string> _queuedAchievementIDs = new List<string>();

        public MockSocialLiaison(GameModel gameModel, LeaderboardsConfig leaderboards, f13Achiever achiever)
        {
            _achiever = achiever;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public void ReportLeaderboardScore(LeaderboardType leaderboardType, int score)
        {
            Debug.Log("MockSocialLiaison: " + leaderboardType + " score " + score);
        }

        public void ReportAnyWonAchievements()
        {
            Debug.Log("MockSocialLiaison: won achievements: " + string.Join(", ", _achiever.GetWonAchievementRuntimeIDs()));
        }

        public void ReportUniqueAchievement(AchievementType type, bool queueAchievement = false)
        {
            // The achiever marks the win whether or not the achievement is queued; queueing delays
            // only the log line.
            string achievementID = _achiever.MarkUniqueAchievementWon(type);
            if (queueAchievement)
            {
                _queuedAchievementIDs.Add(achievementID);
            }
            else
            {
                Debug.Log("MockSocialLiaison: achievement won: " + achievementID);
            }
        }

        public void ReportQueuedAchievements()
        {
            Debug.Log("MockSocialLiaison: queued achievements: " + string.Join(", ", _queuedAchievementIDs));
            // Cleared after logging, so a second call logs an empty list.
            _queuedAchievementIDs.Clear();
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("MockSocialLiaison: achievements: " + string.Join(", ", _achiever.GetAllAchievementRuntimeIDs()));
        }

        public void ShowLeaderboardsUI()
        {
            Debug.Log("MockSocialLiaison: leaderboards");
        }

        public void ResetAchievements()
        {
            // Only logs; the achiever's won state is left as it is.
            Debug.Log("MockSocialLiaison: achievements reset");
        }
    }
}
