/*
 * Declares the runner for a single level. It takes a GameModel in Setup and is given a level by ID
 * or by UI model. It is then driven through start, pause, resume, win, skip, fail, restart, leave
 * and episode-win calls. Meanwhile it raises PlayEvent and exposes its LevelState, level time,
 * restart count and hint use.
 */
using System;
using GameState.Levels;
using GameState.Levels.Events;
using GameState.Models;
using GameState.UIModels;
using static MapBehaviour;

namespace GameState.Interfaces {
	public interface ILevelRunner {
		event EventHandler< PlayEventArgs > PlayEvent;

		LevelState State { get; }
		string LevelID { get; }
		LevelType LevelType { get; }
		string LastLevelID { get; }
		bool IsPaused { get; }
		LevelAssetsBase LevelAssets { get; }
		float LevelTime { get; }
		int NumRestarts { get; }
		bool UsedHint { get; set; }

		void Setup( GameModel gameModel );

		/// <summary>
		/// Both SetLevel overloads return a bool, so callers can tell whether the level was
		/// accepted.
		/// </summary>
		bool SetLevel( string levelID );

		bool SetLevel( LevelUIModel level );

		void StartPlay();

		void Pause();

		void Resume();

		void WinLevel();

		void SkipLevel();

		void Fail( DeathType deathType );

		void Restart();

		void Leave();

		void WinEpisode();
	}
}
