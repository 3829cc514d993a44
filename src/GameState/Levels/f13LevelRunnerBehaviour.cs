using System;
using Config;
using GameState.Interfaces;
using GameState.Levels.Events;
using GameState.UIModels;

namespace GameState.Levels
{
    /// <summary>
    /// Plays levels on the map of the main scene: builds the map from the level's file, shows the
    /// HUD (after the level's pre-cinematic the first time), and on the way out clears the map and
    /// hands over to the bonus kill (after a won level, or once the episode is won), the next level
    /// or the menus.
    /// </summary>
    public class f13LevelRunnerBehaviour : LevelRunnerBase
    {
        /// <summary>
        /// Raised when play goes on after a pause or an undone failure.
        /// </summary>
        public event EventHandler ResumeGameplay;

        protected override int GetLevelKills()
        {
            return MapBehaviour.Instance.Kills;
        }

        protected override void SetLevel()
        {
            LevelAssets = new f13LevelAssets(_level.LevelConfig, _level.Episode != null ? _level.Episode.CopType : SmartCopType.SwatCop);
        }

        protected override void StartPlay()
        {
            var assets = (f13LevelAssets)LevelAssets;
            assets.VictimDesigns.Clear();
            foreach (var spawn in assets.Map.Spawns)
            {
                if (spawn.Type == ActorType.Victim1)
                    assets.VictimDesigns.Add(LevelType == LevelType.Daily
                        ? GameStateBehaviour.Instance.GetDailyVictimDesign()
                        : GameStateBehaviour.Instance.GetVictimDesign(_level.Episode.ID));
            }

            BuildLevel();
            if (_level.PreCinematic != null)
            {
                CinematicManager._instance.PlayCinematic(_level.PreCinematic, () =>
                {
                    ((ILevelRunner)this).Resume();
                    UIManager._instance.ShowHud();
                }, null, GameStateBehaviour.Instance.UIGameModel.CurrentWeapon, false);
            }
            else
            {
                UIManager._instance.ShowHud();
            }
        }

        protected override void Restart()
        {
            BuildLevel();
            UIManager._instance.ShowHud();
        }

        protected override void Resume()
        {
            if (ResumeGameplay != null)
                ResumeGameplay(this, EventArgs.Empty);
        }

        protected override void WinLevel()
        {
            UIManager._instance.HideHud();
            MapBehaviour.Instance.ClearLevel();
            if (State == LevelState.EndingEpisode)
                ((ILevelRunner)this).WinEpisode();
            else
                UIManager._instance.StartBonusKill(null);
        }

        /// <summary>
        /// The HUD and the map stay under the blood until the next level's StartPlay hides the HUD
        /// and builds the map anew.
        /// </summary>
        protected override void SkipLevel()
        {
            UIManager._instance.StartBloodTransitionCharacterSelectToLevelIntro(UIManager._instance.StartPlay);
        }

        protected override void Fail(MapBehaviour.DeathType deathType)
        {
            UIManager._instance.OnGameOver(deathType);
            UIManager._instance._hudScreen.EnableRestartButton(true, true);
        }

        protected override void Leave()
        {
            MapBehaviour.Instance.ClearLevel();
            if (LevelType == LevelType.Daily)
                UIManager._instance.ReturnToFrontend();
            else if (AnalyticsClient.UnityRemoteSettingsBehaviour.Setting_EpisodeEndAdsEnabled.Value)
                UIManager._instance.PlayAdThenReturnToEpisodeSelect();
            else
                UIManager._instance.ReturnToEpisodeSelect();
        }

        protected override void WinEpisode()
        {
            UIManager._instance.StartBonusKill(null);
        }

        private void BuildLevel()
        {
            var assets = (f13LevelAssets)LevelAssets;
            RaisePlayEvent(new PlayEventArgs(PlayEventType.StartingLevelSetup));
            MapBehaviour.Instance.BuildLevel(this, assets);
            if (assets.Map.Turns > 0)
                RaisePlayEvent(new PlayEventArgsGeneric<int>(PlayEventType.StartingCountdownLevel, assets.Map.Turns));
            RaisePlayEvent(new PlayEventArgs(PlayEventType.LevelSetupCompleted));
        }
    }
}
