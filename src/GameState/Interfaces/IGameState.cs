/*
 * Declares the central game-state contract that other code reads: the UI model, level runner,
 * settings, debug settings, analytics, build manifest, social, notification and final-kill config
 * objects. It adds flags for development mode, mobile UI, logging, FPS display, disabled purchase
 * interfaces and cloud availability. Its methods fetch episode or daily victim designs, enable
 * cloud sync, reset progress, accept a code with a bool result, and run a callback-style method
 * under a timeout.
 */
using System;
using AnalyticsClient;
using Config;
using GameState.CloudServices;
using GameState.GameSettings;
using GameState.Levels;
using GameState.Notifications;
using GameState.UIModels;
using Victims;

namespace GameState.Interfaces {
	public interface IGameState {
		GameUIModel UIGameModel { get; }
		ILevelRunner LevelRunner { get; }
		bool DevelopmentMode { get; }
		SettingsBundle Settings { get; }
		DebugSettingsBundle DebugSettings { get; }
		AnalyticsClientManager Analytics { get; }
		UnityCloudBuildManifestInfo UnityCloudBuildManifestInfo { get; }
		bool MobileUI { get; }
		bool ShowLog { get; }
		bool DisablePurchaseInterfaces { get; }
		bool ShowFPS { get; }
		ISocial SocialLiaison { get; }
		NotificationSchedulerBehaviour Notifications { get; }
		FinalKillConfig FinalKillConfig { get; }
		AppRatingChoice AppRatingChoice { get; }
		bool IsCloudAvailable { get; }

		VictimDesign GetVictimDesign( string episodeID, int? victimID = null );
		VictimDesign GetDailyVictimDesign( int? victimID = null );
		void EnableCloudSync();
		void ResetProgress();
		bool EnterCode( string code );
		/// <summary>
		/// The method argument is itself handed an Action&lt;bool&gt;, so it can report its result
		/// later; timeoutCallback takes no arguments.
		/// </summary>
		void RunCallbackMethodWithTimeout( Action< Action< bool > > method, Action< bool > callback, Action timeoutCallback, float timeoutSeconds );
	}
}
