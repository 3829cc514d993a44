using System.IO;
using GameState;
using GameState.Levels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start, end to end, as the example runs it; and the save that it loads.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheStartReachesTheTitleScreenAndTheNextStartLoadsThePausedSave()
        {
            TestHost.FreshStart();
            var log = TestHost.StartGame();
            Assert.Contains("Scene loaded: UIWorkflow", log);
            Assert.Contains("Scheduled 2 notifications", log);
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", TestHost.Show());
            Assert.Null(StartGameBehaviour.Instance.LoadedGameState);
            var save = Path.Combine(Application.persistentDataPath, "f13_save.sav");
            Assert.False(File.Exists(save));

            GameStateBehaviour.Instance.UIGameModel.SetFlag("started_once", true);
            TestHost.Run("pause");
            Assert.True(File.Exists(save));

            TestHost.Restart();
            Assert.NotNull(StartGameBehaviour.Instance.LoadedGameState);
            Assert.True(GameStateBehaviour.Instance.UIGameModel.GetFlag("started_once"));
        }
    
        /// <summary>
        /// UIManager's duties each frame: a popup over the level pauses the runner, and with the FPS
        /// limit at 60 the frame limiter follows the screen.
        /// </summary>
        [Fact]
        public void APopupOverTheLevelPausesTheRunnerAndTheFrameLimiterFollowsTheScreen()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            GameStateBehaviour.Instance.Settings.FPSLimit.Value = "60";
            TestHost.Run("click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2");
            Assert.Equal(60, Application.targetFrameRate);

            TestHost.Run("click _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 4");
            Assert.Equal(LevelState.InPlay, GameStateBehaviour.Instance.LevelRunner.State);
            TestHost.Run("click _settingGear\nwait 1");
            Assert.Equal(LevelState.Paused, GameStateBehaviour.Instance.LevelRunner.State);
            Assert.Equal(30, Application.targetFrameRate);
            TestHost.Run("click _continueButton\nwait 1");
            Assert.Equal(LevelState.InPlay, GameStateBehaviour.Instance.LevelRunner.State);
        }
    }
}
