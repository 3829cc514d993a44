using System.IO;
using Config;
using GameState;
using GameState.Mocks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from nothing: no objects, no loaded assets, an empty persistent data folder.
    /// </summary>
    public static class TestHost
    {
        public static void FreshStart()
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
            StartGameBehaviour.Instance = null;
            GameStateBehaviour.Instance = null;
        }

        public static GameConfig LoadGameConfig()
        {
            return Resources.Load<GameConfig>("GameConfig");
        }

        public static GameModel NewGame()
        {
            var game = new GameModel(LoadGameConfig(), new MockPurchaser());
            game.NewGame();
            return game;
        }
    }
}
