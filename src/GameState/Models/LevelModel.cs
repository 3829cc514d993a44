/*
 * Tracks one level's progress, counters and game events, and passes starts and ends up to the
 * parent episode. Configure builds the model from a LevelConfig under an EpisodeModel parent,
 * which Episode casts to; Game and IsLastInEpisode walk up from there. LevelStarted and LevelEnded
 * first update the counters and progress state, then call the episode's matching method, so the
 * episode reads the new values. Saving writes the counters and each event's persisted form;
 * loading reads them back and matches events by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    /// <summary>
    /// A level of an episode: its config, its progress (played, won, failed, skipped) and its game
    /// events. Starts and ends are reported up to the episode.
    /// </summary>
    public class LevelModel : StructureModelBase
    {
        /// <summary>
        /// Filled once by Configure from the level's event configs, in config order; the event
        /// methods need Configure to have run first.
        /// </summary>
        protected List<GameEventModel> _levelGameEventModels;

        public LevelModel()
        {
        }

        public LevelConfig LevelConfig { get; protected set; }
        public LevelProgressState ProgressState { get; protected set; }
        public int NumTimesPlayed { get; protected set; }
        public int NumTimesWon { get; protected set; }
        public int NumTimesFailed { get; protected set; }
        public int SolveTime { get; protected set; }
        /// <summary>
        /// Null until time is first added or a load gives null; saving writes 0 in place of null.
        /// </summary>
        public int? TotalSecondsPlayed { get; protected set; }
        public DateTime LastPlayDate { get; protected set; }

        public virtual EpisodeModel Episode
        {
            get { return (EpisodeModel)Parent; }
        }

        public virtual GameModel Game
        {
            get { return Episode.Series.Game; }
        }

        public virtual bool IsLastInEpisode
        {
            // Compares by reference with the episode's last level; LINQ's Last throws when the
            // episode has no levels.
            get { return Episode.Levels.Last() == this; }
        }

        public string Hint_BabelID { get { return LevelConfig.Hint_BabelID; } }
        public string Hint_Solution { get { return LevelConfig.Hint_Solution; } }
        public GameObject PreCinematic { get { return LevelConfig.PreCinematic; } }
        public GameObject PostCinematic { get { return LevelConfig.PostCinematic; } }
        public float WidthPadding { get { return LevelConfig.WidthPadding; } }
        public float HeightPadding { get { return LevelConfig.HeightPadding; } }
        public bool FreeHint { get { return LevelConfig.FreeHint; } }

        /// <summary>
        /// The events that this trigger fires now; null when none does.
        /// </summary>
        public List<GameEventModel> GetTriggeredGameEvents(TriggerType triggerType, string eventCondition)
        {
            // ToList runs TryTrigger on every event, so all matching events fire, not just the
            // first.
            var triggered = _levelGameEventModels.Where(e => e.TryTrigger(triggerType, eventCondition)).ToList();
            return triggered.Count > 0 ? triggered : null;
        }

        /// <summary>
        /// A restart keeps the events that must not play twice; a new start resets the rest.
        /// </summary>
        public void ResetGameEvents(bool restartingLevel)
        {
            _levelGameEventModels.ForEach(e => e.Reset(restartingLevel));
        }

        public virtual void LevelStarted()
        {
            // StartDate is set on the first start only, while LastPlayDate and NumTimesPlayed
            // change on every start, replays included.
            if (!Started)
            {
                Started = true;
                StartDate = DateTime.Now;
            }

            LastPlayDate = DateTime.Now;
            NumTimesPlayed++;
            // Only NotPlayedYet moves to Open, so a Won or Skipped level keeps its state when
            // replayed.
            if (ProgressState == LevelProgressState.NotPlayedYet)
            {
                ProgressState = LevelProgressState.Open;
            }

            // False because a start is not a restart, so every event is reset.
            ResetGameEvents(false);
            Episode.LevelStarted(this);
        }

        /// <summary>
        /// A win completes the level; a skip passes it without completing it; neither is a failure.
        /// </summary>
        public virtual void LevelEnded(bool levelWon, bool levelSkipped, float timePlayed)
        {
            // Each end adds whole seconds only: 12.9 seconds adds 12.
            TotalSecondsPlayed = (TotalSecondsPlayed ?? 0) + (int)timePlayed;

            if (levelWon)
            {
                // SolveTime comes from the first win only. If the first win takes 40 seconds and a
                // later one 25, SolveTime stays 40.
                if (!Completed)
                {
                    Completed = true;
                    CompleteDate = DateTime.Now;
                    SolveTime = (int)timePlayed;
                }
                NumTimesWon++;
                ProgressState = LevelProgressState.Won;
            }
            else if (levelSkipped)
            {
                // Skipping a level that is already won keeps it Won.
                if (ProgressState != LevelProgressState.Won)
                {
                    ProgressState = LevelProgressState.Skipped;
                }
            }
            else
            {
                // An end that is neither won nor skipped counts as a failure and leaves
                // ProgressState unchanged.
                NumTimesFailed++;
            }

            // Called after the updates so the episode sees this level's new state.
            Episode.LevelEnded(levelWon, levelSkipped, this);
        }

        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            LevelConfig = (LevelConfig)config;
            ProgressState = LevelProgressState.NotPlayedYet;
            _levelGameEventModels = CreateChildModels<GameEventConfig, GameEventModel>(this, LevelConfig.LevelEvents).ToList();
        }

        protected override PersistStructureBase ToPersistStructureObject()
        {
            return new PersistLevel
            {
                ProgressState = ProgressState,
                NumTimesPlayed = NumTimesPlayed,
                NumTimesWon = NumTimesWon,
                NumTimesFailed = NumTimesFailed,
                SolveTime = SolveTime,
                TotalSecondsPlayed = TotalSecondsPlayed ?? 0,
                LastPlayDate = LastPlayDate,
                GameEvents = _levelGameEventModels.Select(e => (PersistGameEvent)e.ToPersistableObject()).Where(e => e != null).ToArray()
            };
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            base.FromPersistableObjectImplementation(persistableObject);
            var persistLevel = (PersistLevel)persistableObject;
            ProgressState = persistLevel.ProgressState;
            NumTimesPlayed = persistLevel.NumTimesPlayed;
            NumTimesWon = persistLevel.NumTimesWon;
            NumTimesFailed = persistLevel.NumTimesFailed;
            SolveTime = persistLevel.SolveTime;
            TotalSecondsPlayed = persistLevel.TotalSecondsPlayed;
            LastPlayDate = persistLevel.LastPlayDate;

            // A save without events restores none. Saved events whose ID matches no event here are
            // skipped, and events missing from the save keep their current state.
            foreach (var persistEvent in persistLevel.GameEvents ?? new PersistGameEvent[0])
            {
                var gameEvent = _levelGameEventModels.FirstOrDefault(e => e.ID == persistEvent.ID);
                if (gameEvent != null)
                {
                    gameEvent.FromPersistableObject(persistEvent);
                }
            }
        }
    }
}
