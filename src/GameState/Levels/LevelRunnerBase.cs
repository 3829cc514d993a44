using System;
using System.Linq;
using GameState.Interfaces;
using GameState.Levels.Events;
using GameState.Models;
using GameState.UIModels;
using UnityEngine;

namespace GameState.Levels
{
    /// <summary>
    /// The life of a level: set, played, paused, won, skipped, failed, restarted, left. Each call
    /// of ILevelRunner moves the state and keeps the level's records in the model, then runs the
    /// protected hook of the same name, where a runner plays its part in the scene.
    /// </summary>
    public abstract class LevelRunnerBase : MonoBehaviour, ILevelRunner
    {
        public event EventHandler<PlayEventArgs> PlayEvent;

        protected GameModel _gameModel;
        protected LevelModel _level;

        public LevelState State { get; protected set; }

        public string LevelID
        {
            get { return _level == null ? null : _level.ID; }
        }

        public LevelType LevelType
        {
            get { return _level is DailyLevelModel ? LevelType.Daily : LevelType.Episodic; }
        }

        public string LastLevelID { get; protected set; }

        public bool IsPaused
        {
            get { return State == LevelState.Paused; }
        }

        public LevelAssetsBase LevelAssets { get; protected set; }
        public float LevelTime { get; protected set; }
        public int NumRestarts { get; protected set; }
        public bool UsedHint { get; set; }

        /// <summary>
        /// The kills of the play now ending, added to the current character's body count on a win.
        /// </summary>
        protected abstract int GetLevelKills();

        protected virtual void SetLevel() { }
        protected virtual void StartPlay() { }
        protected virtual void Resume() { }
        protected virtual void WinLevel() { }
        protected virtual void SkipLevel() { }
        protected virtual void Fail(MapBehaviour.DeathType deathType) { }
        protected virtual void Restart() { }
        protected virtual void Leave() { }
        protected virtual void WinEpisode() { }

        public void RaisePlayEvent(PlayEventArgs e)
        {
            if (PlayEvent != null)
                PlayEvent(this, e);
        }

        public void Setup(GameModel gameModel)
        {
            _gameModel = gameModel;
            State = LevelState.AwaitingLevel;
        }

        /// <summary>
        /// The level becomes the one playing; false when no level has the ID.
        /// </summary>
        public bool SetLevel(string levelID)
        {
            LevelModel level = _gameModel.FindLevel(levelID);
            if (level == null)
                return false;
            LastLevelID = LevelID;
            _level = level;
            _gameModel.SetPlayingLevel(level);
            State = LevelState.ReadyToPlay;
            SetLevel();
            return true;
        }

        public bool SetLevel(LevelUIModel level)
        {
            return level != null && SetLevel(level.ID);
        }

        void ILevelRunner.StartPlay()
        {
            _level.LevelStarted();
            LevelTime = 0;
            NumRestarts = 0;
            UsedHint = false;
            State = LevelState.InPlay;
            ReportLevel(true);
            StartPlay();
        }

        public void Pause()
        {
            if (State == LevelState.InPlay)
                State = LevelState.Paused;
        }

        /// <summary>
        /// Also brings a failed level back into play, once its last turn has been undone.
        /// </summary>
        void ILevelRunner.Resume()
        {
            if (State != LevelState.Paused && State != LevelState.Failed)
                return;
            State = LevelState.InPlay;
            Resume();
        }

        /// <summary>
        /// The kills count before the level ends, so a series that the new body count pays for
        /// unlocks. The last level of an episode goes on to end the episode; any other level sets
        /// the episode's next level ready.
        /// </summary>
        void ILevelRunner.WinLevel()
        {
            if (State != LevelState.InPlay && State != LevelState.Paused)
                return;
            _gameModel.CurrentCharacter.AddToBodyCount(GetLevelKills());
            _level.LevelEnded(true, false, LevelTime);
            ReportLevel(false, true);
            if (_level.IsLastInEpisode)
            {
                State = LevelState.EndingEpisode;
            }
            else
            {
                SetNextLevel();
                State = LevelState.WonLevel;
            }
            WinLevel();
        }

        /// <summary>
        /// A skip of the episode's last level ends the episode as its win does.
        /// </summary>
        void ILevelRunner.SkipLevel()
        {
            _level.LevelEnded(false, true, LevelTime);
            ReportLevel(false, false, true);
            if (_level.IsLastInEpisode)
            {
                State = LevelState.EndingEpisode;
                WinLevel();
                return;
            }
            SetNextLevel();
            State = LevelState.SkippedLevel;
            SkipLevel();
        }

        void ILevelRunner.Fail(MapBehaviour.DeathType deathType)
        {
            if (State != LevelState.InPlay && State != LevelState.Paused)
                return;
            State = LevelState.Failed;
            Fail(deathType);
        }

        void ILevelRunner.Restart()
        {
            NumRestarts++;
            _level.ResetGameEvents(true);
            State = LevelState.InPlay;
            Restart();
        }

        /// <summary>
        /// Leaving a level still in play gives it up: it ends neither won nor skipped.
        /// </summary>
        void ILevelRunner.Leave()
        {
            if (State == LevelState.InPlay || State == LevelState.Paused || State == LevelState.Failed)
            {
                _level.LevelEnded(false, false, LevelTime);
                ReportLevel(false);
            }
            State = LevelState.Left;
            Leave();
        }

        void ILevelRunner.WinEpisode()
        {
            if (State != LevelState.EndingEpisode)
                return;
            State = LevelState.WonEpisode;
            var levels = _level.Episode.Levels;
            GameStateBehaviour.Instance.Analytics.EpisodeFinished(_level.Episode.NumberInSet,
                levels.Count(l => l.ProgressState == LevelProgressState.Won), levels.Count(l => l.ProgressState == LevelProgressState.Skipped));
            WinEpisode();
        }

        protected virtual void Update()
        {
            if (State == LevelState.InPlay)
                LevelTime += Time.deltaTime;
        }

        /// <summary>
        /// Reports the start of the level, or its end: won, skipped, or quit when it is neither.
        /// </summary>
        private void ReportLevel(bool started, bool won = false, bool skipped = false)
        {
            var analytics = GameStateBehaviour.Instance.Analytics;
            var weaponID = _gameModel.CurrentWeapon.ID;
            var uniqueWeapons = _gameModel.AllWeapons.Count(w => w.Quantity > 0);
            var totalWeapons = _gameModel.AllWeapons.Sum(w => w.Quantity);
            var daily = _level as DailyLevelModel;
            if (daily != null && started)
                analytics.DailyLevelStarted(daily.Year, daily.Month, daily.Day, daily.Daily.StreakCounter, weaponID, uniqueWeapons, totalWeapons);
            else if (daily != null)
                analytics.DailyLevelFinished(daily.Year, daily.Month, daily.Day, daily.Daily.StreakCounter, won, skipped, !won && !skipped,
                    (int)LevelTime, UsedHint, MapBehaviour.Instance.Rewinds, NumRestarts, weaponID);
            else if (started)
                analytics.LevelStarted(_level.Episode.NumberInSet, _level.NumberInSet, _level.NumTimesPlayed, _gameModel.CurrentCharacter.ID, weaponID, uniqueWeapons, totalWeapons);
            else
                // The plays that ended neither won nor failed are the skips.
                analytics.LevelFinished(_level.Episode.NumberInSet, _level.NumberInSet, won, skipped, !won && !skipped, (int)LevelTime, UsedHint,
                    MapBehaviour.Instance.Rewinds, NumRestarts, _level.NumTimesWon, _level.NumTimesPlayed - _level.NumTimesWon - _level.NumTimesFailed, weaponID);
        }

        private void SetNextLevel()
        {
            var next = _level.Episode == null ? null : _level.Episode.GetNextLevel(_level);
            if (next != null)
                SetLevel(next.ID);
        }
    }
}
