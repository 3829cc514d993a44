using System.IO;
using GameState;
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

            var folder = Application.persistentDataPath;
            TestHost.FreshStart();
            Application.persistentDataPath = folder;
            TestHost.StartGame();
            Assert.NotNull(StartGameBehaviour.Instance.LoadedGameState);
            Assert.True(GameStateBehaviour.Instance.UIGameModel.GetFlag("started_once"));
        }
    }
}
