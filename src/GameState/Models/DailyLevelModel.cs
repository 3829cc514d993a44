/*
 * Models one dated daily level. Its ID, name key and year, month and day all come from a single
 * date, and its parent is the daily model. It has no episode and is never last in one. Starting it
 * counts a play and resets every attached game event. Ending it records a single win or failure
 * and passes the level to the parent daily model, which updates the streak. It then reports an
 * achievement if the streak has reached its length.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace GameState.Models
{
    public class DailyLevelModel : LevelModel
    {
        public DailyLevelModel()
        {
        }

        public DailyModel Daily { get; protected set; }
        public int Year { get; protected set; }
        public int Month { get; protected set; }
        public int Day { get; protected set; }

        public override EpisodeModel Episode
        {
            get { return null; }
        }

        public override bool IsLastInEpisode
        {
            get { return false; }
        }

        public override GameModel Game
        {
            get { return Daily.Game; }
        }

        public override void LevelStarted()
        {
            if (!Started)
            {
                Started = true;
                StartDate = DateTime.Now;
            }

            LastPlayDate = DateTime.Now;
            NumTimesPlayed++;

            // Reset all events, it's the first time for this specific day.
            foreach (var ev in _levelGameEventModels)
            {
                ev.Reset(false);
            }
       
        }

        public override void LevelEnded(bool levelWon, bool levelSkipped, float timePlayed)
        {
            Completed = levelWon;
            // Seconds accumulate across plays, and the cast drops fractions, so 12.9 seconds adds
            // 12.
            TotalSecondsPlayed = TotalSecondsPlayed.HasValue ? TotalSecondsPlayed + (int)timePlayed : (int)timePlayed;

            if (Completed)
            {
                // The win and failure counts are set to one rather than incremented, so replays
                // never count more than one of each.
                NumTimesWon = 1;
                CompleteDate = DateTime.Now;
                SolveTime = (int)timePlayed;
            }
            else
                NumTimesFailed = 1;


            // The parent updates the streak here, so the full-streak check below sees this result.
            Daily.FinishedPlayingLevel(this);

            if (Daily.IsStreakFull)
                Game.ReportUniqueAchievement(Config.AchievementType.DailyStreakCompleted);
        }

        public void SetDate(DateTime date)
        {
            // The ID comes from the date alone: year, lowercase month abbreviation and two-digit
            // day. The month text is the invariant culture's, so the ID is the same on every device.
            ID = string.Format("daily_{0}_{1}{2}", date.Year, date.ToString("MMM", CultureInfo.InvariantCulture).ToLowerInvariant(), date.ToString("dd"));
            Name_BabelID = ID + "_name";
            Year = date.Year;
            Month = date.Month;
            Day = date.Day;
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            // Parent is assigned by the base Configure, so this cast must come after it; Game
            // reads through Daily.
            Daily = (DailyModel)Parent;
        }

    }
}
