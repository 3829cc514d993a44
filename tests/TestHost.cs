using System;
using System.IO;
using Config;
using GameState;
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
        /// <summary>From the title screen through the episode and killer selects into episode 1 level 1.</summary>
        public const string PlayFirstLevel = "click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 3";

        public static void FreshStart()
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
            StartGameBehaviour.Instance = null;
            GameStateBehaviour.Instance = null;
        }

        /// <summary>The game as the example starts it; returns what it printed.</summary>
        public static string StartGame()
        {
            return Printed(Program.Start);
        }

        /// <summary>The same device started again: its persistent folder kept, everything else fresh; returns what the start printed.</summary>
        public static string Restart()
        {
            var folder = Application.persistentDataPath;
            FreshStart();
            Application.persistentDataPath = folder;
            return StartGame();
        }

        /// <summary>Runs the example's commands, one a line; returns what they printed.</summary>
        public static string Run(string commands)
        {
            return Printed(() =>
            {
                foreach (var line in commands.Split('\n', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = line.Trim().Split(' ', 2);
                    Program.Run(parts[0], parts.Length > 1 ? parts[1] : "");
                }
            });
        }

        public static string Show()
        {
            return Printed(Program.Show);
        }

        static string Printed(Action action)
        {
            var before = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return output.ToString();
        }

        public static GameConfig LoadGameConfig()
        {
            // The config's prefabs carry the components that the host's table names.
            Scenes.Define();
            return Resources.Load<GameConfig>("GameConfig");
        }

        public static GameModel NewGame()
        {
            var game = new GameModel(LoadGameConfig(), new Purchasing.UnityIAPPurchaser());
            game.NewGame();
            return game;
        }
    }
}
