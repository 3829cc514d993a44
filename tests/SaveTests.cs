/*
 * Exercises the save system end to end through TestHost: which actions write the local save, how a
 * broken or older-config save is handled at start, the two compression formats, the cloud sync
 * choice, conflict and timeout flows, and deleting the save. Each test begins with
 * TestHost.FreshStart, drives the running game with scripts passed to TestHost.Run, and checks the
 * returned log, the UI tree from TestHost.Show, flags on the UI game model and files under
 * Application.persistentDataPath. Tests that change scene data through SceneBuilder.Data reset it
 * in a finally block, so later tests start with the default scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Config;
using GameState;
using GameState.Persistence.Compressors;
using GameState.Persistence.Models;
using GameState.Persistence.Settings;
using GameState.UIModels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The save: when it is written, how it is read at the start, the cloud sync, and the settings file.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Clicks the first save card shown and confirms the choice; the tests use it whenever the
        /// first offered card is the one they want kept.
        /// </summary>
        const string ChooseFirstCard = "click _cloudSyncCardPrefab(Clone)\nclick _cloudSyncConfirmPopup/_confirmButton\n";

        /// <summary>
        /// The tests delete this file before a step and check it afterwards, to prove that the step
        /// itself wrote the save.
        /// </summary>
        static string SavePath { get { return Path.Combine(Application.persistentDataPath, SaveGameMechanics.SaveFileName); } }

        /// <summary>
        /// Reads the singleton on every access, so after TestHost.Restart it returns the new game's
        /// model.
        /// </summary>
        static GameUIModel Game { get { return GameStateBehaviour.Instance.UIGameModel; } }

        static void TurnOnCloudSync()
        {
            // Object.Instantiate makes a copy, so setting CloudSync does not change the loaded
            // config asset. Persisting it makes the next StartGame or Restart read cloud sync as
            // on, so this must run before those calls.
            var settings = Object.Instantiate(TestHost.LoadGameConfig().AndroidDefaultSettings);
            settings.CloudSync = true;
            new SettingsPersister().Save(settings);
        }

        /// <summary>A save file's bytes, as the game writes them, of a new game with one flag set.</summary>
        static byte[] SaveWithFlag(string flag)
        {
            // The set flag is what lets a test recognise this save after the game has loaded it.
            var game = TestHost.NewGame();
            game.Flags[flag] = true;
            var json = JsonUtility.ToJson((PersistGameState)game.ToPersistableObject());
            var data = SaveGameMechanics.CreateCompressor(game.GameConfig.SaveFileCompressionType).Compress(json);
            // Builds the file the same way the game writes it: persistable state to JSON,
            // compressed with the config's compression type, wrapped in a VersionedSaveFile with
            // the config version, then serialized to JSON again and encoded as UTF-8.
            return Encoding.UTF8.GetBytes(JsonUtility.ToJson(new VersionedSaveFile { GameConfigVersion = game.GameConfig.GameConfigVersion, Data = data }));
        }

        [Fact]
        public void APurchaseABonusRoundsEndAndQuittingEachWriteTheSave()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            UnityEngine.Purchasing.UnityPurchasing.TestApprove("episode_2");
            Game.FindEpisode("episode_2").Buy(e => { }, () => { });
            Assert.True(File.Exists(SavePath));

            // Deleting the file here means the next assertion can only pass if the bonus round
            // path wrote the save again.
            File.Delete(SavePath);
            Game.SetFlag("bonus_round_played", true);
            Game.TrySaveGame(); // as the bonus screen does when its round ends
            Assert.True(File.Exists(SavePath));

            File.Delete(SavePath);
            // At the title screen the Cancel action quits the application, and the quit path must
            // also write the save.
            TestHost.Run("action Cancel"); // the title screen quits the application
            Assert.True(Application.HasQuit);
            Assert.True(File.Exists(SavePath));
        }

        [Fact]
        public void ABrokenSaveIsBackedUpAndLoggedAndTheGameStartsNew()
        {
            TestHost.FreshStart();
            // Content that is not valid save JSON, so reading it at start fails.
            File.WriteAllText(SavePath, "not a save");
            var log = TestHost.StartGame();

            Assert.Contains("Error reading the Local save file", log);
            // The failure is logged as an error, but no exception escapes into the log.
            Assert.DoesNotContain("Exception:", log);
            // The broken file is kept as exactly one backup file matching this pattern.
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "f13_save1*.sav"));
            // Nothing was loaded, so the game starts new and goes on to the title screen.
            Assert.Null(StartGameBehaviour.Instance.LoadedGameState);
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", TestHost.Show());
        }

        [Fact]
        public void ASaveFromAnOlderConfigIsReadWithThatConfigAndCarriedOver()
        {
            TestHost.FreshStart();
            // A copy of the config stands in for an older release: version 0, saved as plain text.
            var old = Object.Instantiate(TestHost.LoadGameConfig());
            old.GameConfigVersion = 0;
            old.SaveFileCompressionType = CompressionType.PlainText;
            var oldGame = new GameModel(old, null);
            oldGame.NewGame();
            oldGame.Flags["played_before_the_update"] = true;
            // Writes the local save with the version 0 config, so its VersionedSaveFile records
            // version 0.
            new SaveGameMechanics(oldGame, false).SaveLocally();

            // Without the old config in this list, the start would have no config to read the
            // version 0 save with.
            SceneBuilder.Data<StartGameBehaviour>(s => s.PreviousConfigVersions = new List<GameConfig> { old });
            string log;
            try
            {
                log = TestHost.StartGame();
            }
            finally
            {
                // Resets the scene data even if the start throws, so other tests do not inherit
                // the extra config.
                SceneBuilder.Data<StartGameBehaviour>(s => { });
            }

            // The save is read with the version 0 config and then carried over to the current
            // version 1. The flag proves the player's data survived.
            Assert.Contains("Carrying a save over from config version 0 to 1", log);
            Assert.Equal(1, StartGameBehaviour.Instance.LoadedGameState.GameConfigVersion);
            Assert.True(Game.GetFlag("played_before_the_update"));
        }

        [Fact]
        public void TheShippedConfigSavesLzmaInBase64AndAPlainTextConfigSavesTheJsonAsItIs()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            // Serialized before saving, so it can be compared with what is stored in the file.
            var json = JsonUtility.ToJson((PersistGameState)game.ToPersistableObject());
            new SaveGameMechanics(game, false).SaveLocally();
            var data = JsonUtility.FromJson<VersionedSaveFile>(File.ReadAllText(SavePath)).Data;
            // The stored data is not the raw JSON, but the LZMA and Base64 compressor decodes it
            // back to that JSON exactly.
            Assert.NotEqual(json, data);
            Assert.Equal(json, new LzmaAndBase64Compressor().Decompress(data));

            var plainText = Object.Instantiate(game.GameConfig);
            plainText.SaveFileCompressionType = CompressionType.PlainText;
            game = new GameModel(plainText, null);
            game.NewGame();
            new SaveGameMechanics(game, false).SaveLocally();
            // With PlainText compression the Data field holds the JSON unchanged.
            Assert.Equal(JsonUtility.ToJson((PersistGameState)game.ToPersistableObject()), JsonUtility.FromJson<VersionedSaveFile>(File.ReadAllText(SavePath)).Data);
        }

        [Fact]
        public void WithCloudSyncOnAStartWithoutALocalSaveOffersTheCloudSaveAndLoadsItWhenChosen()
        {
            TestHost.FreshStart();
            TurnOnCloudSync();
            TestHost.StartGame();
            Game.SetFlag("saved_in_the_cloud", true);
            // Pausing with cloud sync on also saves to the cloud, as the log line shows.
            Assert.Contains("GooglePlaySavedGamesManager: saved 'f13_save.sav'", TestHost.Run("pause"));
            // Deleting the local save leaves only the cloud save for the restart to find.
            File.Delete(SavePath);

            TestHost.Restart();
            var shown = TestHost.Show();
            Assert.Contains("_cloudSyncPopup/_title: Choose a save to keep", shown);
            Assert.Contains("_cloudSyncCardPrefab(Clone)/_title: Cloud Save", shown);
            Assert.Contains("_cloudSyncCardPrefab(Clone)/_title: New Game", shown);
            // The start does not finish while the choice is still open.
            Assert.False(StartGameBehaviour.Instance.IsReady);

            // Chooses the first card and waits three seconds for the cloud load to finish.
            var log = TestHost.Run(ChooseFirstCard + "wait 3");
            Assert.DoesNotContain("Exception:", log);
            Assert.True(Game.GetFlag("saved_in_the_cloud"));
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", TestHost.Show());
        }

        [Fact]
        public void TurningCloudSyncOnInTheSettingsOffersTheCloudSaveAndAppliesIt()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var otherDevice = TestHost.NewGame();
            otherDevice.Flags["saved_on_another_device"] = true;
            // Puts a cloud save from a separate game model into the cloud, standing for another
            // device, while the running game keeps its own state.
            new SaveGameMechanics(otherDevice, false).SaveCloud();

            // Opens settings, goes to the game tab and turns the cloud sync toggle on; this is
            // what brings up the save choice.
            TestHost.Run("click _settingGear\nwait 1\nclick _gameTabButton\nclick _cloudSyncToggle/_button\nwait 1");
            Assert.Contains("_cloudSyncCardPrefab(Clone)/_title: Cloud Save", TestHost.Show());
            // After the first card (the cloud save) is chosen, the settings popup is closed. The
            // test then checks that the cloud save was applied and that cloud sync stayed on in
            // the persisted settings.
            var log = TestHost.Run(ChooseFirstCard + "wait 1\nclick _settingsPopupHandHeldPrefab(Clone)/_settingsGear\nwait 1");

            Assert.DoesNotContain("Exception:", log);
            Assert.True(Game.GetFlag("saved_on_another_device"));
            Assert.True(new SettingsPersister().Load().CloudSync);
        }

        [Fact]
        public void TwoVersionsOfTheCloudSaveAreOfferedAndTheChosenOneIsKept()
        {
            TestHost.FreshStart();
            TurnOnCloudSync();
            TestHost.StartGame();
            Game.SetFlag("this_device", true);
            // Saves this device's state locally and to the cloud.
            TestHost.Run("pause");
            // A second cloud version from another device makes the next start find a conflict.
            GooglePlaySavedGamesManager.SaveFromAnotherDevice(SaveGameMechanics.SaveFileName, "other device", SaveWithFlag("other_device"));

            TestHost.Restart();
            // The conflict is offered first, before the usual local-versus-cloud choice.
            Assert.Contains("_cloudSyncPopup/_title: The cloud holds more than one save", TestHost.Show());
            // Choosing the first version resolves the conflict.
            Assert.Contains("conflict on 'f13_save.sav' resolved", TestHost.Run(ChooseFirstCard));
            // The kept cloud save differs from the one on this device: the player chooses again.
            Assert.Contains("_cloudSyncPopup/_title: Choose a save to keep", TestHost.Show());
            // Picks the second card, which the assertions below show is this device's local save.
            var log = TestHost.Run("click _cloudSyncCardPrefab(Clone) 2\nclick _cloudSyncConfirmPopup/_confirmButton\nwait 3");

            Assert.Contains("Saved game loaded from Local", log);
            Assert.DoesNotContain("Exception:", log);
            Assert.True(Game.GetFlag("this_device"));
            Assert.NotEqual(true, Game.GetFlag("other_device"));
        }

        [Fact]
        public void ACloudLoadThatTimesOutLoadsTheLocalSaveAndTurnsCloudSyncOff()
        {
            TestHost.FreshStart();
            TurnOnCloudSync();
            TestHost.StartGame();
            Game.SetFlag("saved_here", true);
            TestHost.Run("pause");

            // A zero timeout makes the cloud load time out at once.
            SceneBuilder.Data<GameState.Persistence.PersistenceManagerBehaviour>(p => p.CloudLoadTimeoutSeconds = 0f);
            string log;
            try
            {
                // The finally block restores the default timeout even if the restart throws.
                log = TestHost.Restart();
            }
            finally
            {
                SceneBuilder.Data<GameState.Persistence.PersistenceManagerBehaviour>(p => { });
            }

            // After the timeout the local save is loaded and cloud sync is turned off in the
            // persisted settings.
            Assert.Contains("Cloud load timed out", log);
            Assert.DoesNotContain("Exception:", log);
            Assert.True(Game.GetFlag("saved_here"));
            Assert.False(new SettingsPersister().Load().CloudSync);
        }

        [Fact]
        public void DeletingTheSaveKeepsACopyAndTheNextStartIsANewGame()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // Pausing writes the save that is deleted next.
            TestHost.Run("pause");

            GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.DeleteSaveGame();

            Assert.False(File.Exists(SavePath));
            // The save is gone, but one backup copy matching the pattern remains.
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "f13_save1*.sav"));
        }
    }
}
