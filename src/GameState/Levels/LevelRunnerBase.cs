using System;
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
                _level.LevelEnded(false, false, LevelTime);
            State = LevelState.Left;
            Leave();
        }

        void ILevelRunner.WinEpisode()
        {
            if (State != LevelState.EndingEpisode)
                return;
            State = LevelState.WonEpisode;
            WinEpisode();
        }

        protected virtual void Update()
        {
            if (State == LevelState.InPlay)
                LevelTime += Time.deltaTime;
        }

        private void SetNextLevel()
        {
            var next = _level.Episode == null ? null : _level.Episode.GetNextLevel(_level);
            if (next != null)
                SetLevel(next.ID);
        }
    }
}
