/*
 * Bridges game results to Google Play Games: leaderboard scores are matched to a configured
 * leaderboard by its type, and achievement IDs come from the shared f13Achiever, which decides
 * what is won. Every send and every screen goes through the GooglePlayManager singleton.
 */
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Achievements;
using GameState.CloudServices;
using GameState.Interfaces;
using SA.Common.Pattern;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// Achievements and leaderboards through Google Play Games, signed in by StartGameBehaviour.
    /// Queued achievements wait for ReportQueuedAchievements; ReportAnyWonAchievements sends every
    /// won one again, queued ones included.
    /// </summary>
    public class AndroidSocialLiaison : ISocial
    {
        private readonly LeaderboardsConfig _leaderboards;
        private readonly f13Achiever _achiever;
        private readonly List<string> _queuedAchievementIDs = new List<string>();

        public AndroidSocialLiaison(GameModel gameModel, LeaderboardsConfig leaderboards, f13Achiever achiever)
        {
            _leaderboards = leaderboards;
            _achiever = achiever;
        }

        public bool IsConnected
        {
            get { return GooglePlayServicesManager.Instance.IsConnected; }
        }

        public void ReportLeaderboardScore(LeaderboardType leaderboardType, int score)
        {
            // Takes the first leaderboard of that type; with none configured, the score is logged
            // and dropped, not kept for later.
            Leaderboard leaderboard = _leaderboards.List.FirstOrDefault(l => l.Type == leaderboardType);
            if (leaderboard == null)
            {
                Debug.Log("No leaderboard configured for " + leaderboardType);
                return;
            }

            Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderboard.RuntimeID, score);
        }

        public void ReportAnyWonAchievements()
        {
            _achiever.GetWonAchievementRuntimeIDs().ForEach(Unlock);
        }

        public void ReportUniqueAchievement(AchievementType type, bool queueAchievement = false)
        {
            // Marks the type won before anything else, so even a queued achievement already counts
            // in later ReportAnyWonAchievements calls.
            string achievementID = _achiever.MarkUniqueAchievementWon(type);
            if (achievementID == null)
            {
                Debug.Log("No achievement configured for " + type);
                return;
            }

            if (queueAchievement)
            {
                // Held until ReportQueuedAchievements runs; the same ID added twice is sent twice.
                _queuedAchievementIDs.Add(achievementID);
            }
            else
            {
                Unlock(achievementID);
            }
        }

        public void ReportQueuedAchievements()
        {
            // Sends in the order queued, then empties the queue so a later call does not send them
            // again.
            _queuedAchievementIDs.ForEach(Unlock);
            _queuedAchievementIDs.Clear();
        }

        public void ShowAchievementsUI()
        {
            Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
        }

        public void ShowLeaderboardsUI()
        {
            Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
        }

        public void ResetAchievements()
        {
            Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
        }

        /// <summary>
        /// The single path every achievement unlock takes to the plugin, by runtime ID.
        /// </summary>
        private void Unlock(string achievementID)
        {
            Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementID);
        }
    }
}
