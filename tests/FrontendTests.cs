/*
 * Drives the frontend through TestHost.Run scripts of clicks, waits, actions, swipes and show,
 * then checks which screens and popups are open. Most tests begin on an empty save through Start.
 * Some call TestHost.Restart to prove that a choice was saved and read back. Run fails the test
 * whenever its log holds an exception. Open keeps only the first line of show, which lists what is
 * open, so the Contains checks on it are about screens and not their texts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GameState;
using GameState.UIModels;
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The frontend screens and popups, as the example's commands run them.
    /// </summary>
    public class FrontendTests
    {
        /// <summary>
        /// Path prefix of the title screen's clone; buttons on it are addressed by appending their
        /// names.
        /// </summary>
        const string Title = "_titleScreenHandHeldPrefab(Clone)/";

        static string Start()
        {
            // FreshStart comes before StartGame so the game boots on an empty save; the returned
            // string is the boot log.
            TestHost.FreshStart();
            return TestHost.StartGame();
        }

        /// <summary>Wins the first level of episode 1 and saves, as the player does.</summary>
        static void WinFirstLevel()
        {
            // Title, episode select and character select each need a play press. The right and
            // down swipes are the moves that win level 1. The assertion below checks that the
            // model recorded the win.
            TestHost.Run($"click {Title}_playButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 5\n" +
                         "swipe right\nwait 1\nswipe down\nwait 5\npause");
            Assert.True(GameStateBehaviour.Instance.UIGameModel.Series[0].Episodes[0].Levels[0].Completed);
        }

        /// <summary>The open screens and popups: the first line that show prints.</summary>
        static string Open()
        {
            return TestHost.Show().Split('\n')[0];
        }

        static string Run(string commands)
        {
            var log = TestHost.Run(commands);
            // Any line containing "Exception:" fails the test, even when the game caught the error
            // and kept running.
            Assert.DoesNotContain("Exception:", log);
            return log;
        }

        [Fact]
        public void TheTitleLeadsToEpisodeAndCharacterSelectAndLevelSelectOnceTheFirstLevelIsWon()
        {
            Start();
            // Before any win, the EpisodeSelect_LevelSelect action leaves the episode select
            // screen in place, as the next assertion shows.
            Run($"click {Title}_playButton\nwait 2\naction EpisodeSelect_LevelSelect\nwait 1");
            Assert.Contains("_episodeSelectScreen", Open());
            Run("click _frontendPlayButton\nwait 2");
            Assert.Contains("_characterSelectScreen", Open());
            Run("click _frontendBackButton\nwait 2\nclick _frontendBackButton\nwait 2");
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", Open());

            WinFirstLevel();
            // The restart keeps the save made by WinFirstLevel, so the level list is built from
            // stored progress.
            TestHost.Restart();
            var shown = Run($"click {Title}_playButton\nwait 2\naction EpisodeSelect_LevelSelect\nwait 1\nshow");
            Assert.Contains("_levelSelectScreen/_title: Lakeside Camp: Levels", shown);
            Assert.Contains("_levelSelectListItemPrefab(Clone)/_title: Level 2", shown);
            // The third level is still locked: its row can't be chosen. The first can be played again.
            Run("click _levelSelectListItemPrefab(Clone) 3\nclick _frontendPlayButton\nwait 2");
            Assert.Contains("_characterSelectScreen", Open());
            Assert.Equal("e1_l2", UIManager._instance.SelectedLevel.ID);
            Run("click _frontendBackButton\nwait 2\nclick _levelSelectListItemPrefab(Clone) 1\nclick _frontendPlayButton\nwait 2");
            Assert.Equal("e1_l1", UIManager._instance.SelectedLevel.ID);
            Run("click _frontendBackButton\nwait 2");
            Assert.Contains("_levelSelectScreen", Open());
            Run("click _frontendBackButton\nwait 2\nclick _frontendBackButton\nwait 2");
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", Open());
        }

        [Fact]
        public void AVolumeAndTheLanguageAreSavedWhenTheSettingsCloseAndReadAtTheNextStart()
        {
            Start();
            // A click at the middle of the music slider moves it to half its range.
            Run("click _settingGear\nwait 1\nclick _languageComboBox/_nextButton\nclick _musicSlider");
            var log = Run("click _backButton\nwait 1");
            // The change is logged only when the settings popup closes through back, and
            // boot=False marks it as made at run time.
            Assert.Contains("Language Changed {language=german, boot=False", log);
            Assert.DoesNotContain("_settingsPopupHandHeldPrefab", Open());
            // The episode covers, hidden while the language changed, show it when they are shown.
            Assert.Contains("episode_1(Clone)/_title: Seecamp", Run($"click {Title}_playButton\nwait 2\nshow"));

            // After the restart, the language, the music at 50 and the sound effects still at 100
            // can only come from the saved settings.
            TestHost.Restart();
            Assert.Equal("german", LocalizationManager.Instance.GetLanguage());
            var shown = Run("click _settingGear\nwait 1\nshow");
            Assert.Contains("_musicSlider/_value: 50", shown);
            Assert.Contains("_sfxSlider/_value: 100", shown);
            Assert.Contains("_languageComboBox/_value: german", shown);
            Assert.Contains("_musicSlider/_title: Musiklautstärke", shown);
        }

        [Fact]
        public void TheCreditsCloseAtTheirEndOrOnConfirm()
        {
            Start();
            Run("click _settingGear\nwait 1\nclick _creditsButton\nwait 1");
            Assert.Contains("_creditsPopup", Open());
            // Ten seconds are enough for the credits to run out on their own. The second opening
            // checks that Confirm closes them early and leaves the settings popup beneath.
            Run("wait 10");
            Assert.DoesNotContain("_creditsPopup", Open());
            Run("click _creditsButton\nwait 1\naction Confirm\nwait 1");
            Assert.DoesNotContain("_creditsPopup", Open());
            Assert.Contains("_settingsPopupHandHeldPrefab(Clone)", Open());
        }

        [Fact]
        public void ACompletedEpisodesCoverPlaysItsCompletingSequenceToItsEnd()
        {
            TestHost.FreshStart();
            // The model is built and won outside the running game and then saved locally, so the
            // next StartGame loads an episode that is complete but whose cover has not yet played
            // that.
            var game = TestHost.NewGame();
            foreach (var level in game.AllEpisodes[0].Levels)
            {
                level.LevelStarted();
                level.LevelEnded(true, false, 1f);
            }
            new SaveGameMechanics(game, false).SaveLocally();
            TestHost.StartGame();
            var episode = GameStateBehaviour.Instance.UIGameModel.FindEpisode("episode_1");
            // The state stays PendingCompleted until the episode select screen is shown. Three
            // seconds there carry it to Completed.
            Assert.Equal(CompleteViewState.PendingCompleted, episode.CompleteViewState);

            Run($"click {Title}_playButton\nwait 3");
            Assert.Contains("_episodeSelectScreen", Open());
            Assert.Equal(CompleteViewState.Completed, episode.CompleteViewState);
        }

        [Fact]
        public void TheLockedSecondEpisodeOffersOnlyThePayToUnlockPath()
        {
            Start();
            // Navigate_Right moves the selection from episode 1 to episode 2.
            Run($"click {Title}_playButton\nwait 2\naction Navigate_Right\nwait 1");
            EpisodeUIModel episode = UIManager._instance.SelectedEpisode;
            Assert.Equal("episode_2", episode.ID);
            Assert.True(episode.Locked && episode.RequiresPurchase);
            Assert.True(UIManager._instance._frontendPayToUnlockButton.gameObject.activeInHierarchy);
            Assert.False(UIManager._instance._frontendPlayButton.gameObject.activeInHierarchy);

            // No purchase approval is queued, so the press only opens the store and the episode
            // stays locked.
            Run("click _frontendPayToUnlockButton\nwait 1");
            Assert.Contains("_storePopup", Open());
            Assert.True(episode.Locked);
        }

        [Fact]
        public void ThreeQuickMaskTapsTurnTheGearIntoTheDebugMenuAndAFourthTurnsItBack()
        {
            Start();
            // The taps must come in a row. Three of them switch the gear to open the debug popup
            // in place of the settings.
            var tap = $"click {Title}_maskButton\n";
            Run(tap + tap + tap + "click _settingGear\nwait 1");
            Assert.Contains("_debugPopup", Open());
            Assert.DoesNotContain("_settingsPopupHandHeldPrefab", Open());

            // After the debug popup closes, four more taps switch the gear back, so the settings
            // popup opens again.
            Run("click _debugPopup/_backButton\nwait 3\n" + tap + tap + tap + tap + "click _settingGear\nwait 1");
            Assert.DoesNotContain("_debugPopup", Open());
            Assert.Contains("_settingsPopupHandHeldPrefab(Clone)", Open());
        }

        [Fact]
        public void TheGoreChoiceIsAskedBeforeTheFirstDailyLevelAndNoGoreIsConfirmedFirst()
        {
            Start();
            WinFirstLevel();
            TestHost.Restart();
            // Daily Death needs level 1 won first. With no gore choice saved, the second play
            // press asks for the rating before the level starts.
            Run($"click {Title}_dailyDeathButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 1");
            Assert.Contains("_ratingSelectPopup", Open());
            var shown = Run("click _noGoreButton\nwait 1\nshow");
            Assert.Contains("_genericPopup/_message: Play without gore? You can change this in the settings.", shown);
            // Picking no gore only asks a question; GoreOn stays true until the generic popup is
            // confirmed.
            Assert.True(GameStateBehaviour.Instance.Settings.GoreOn.Value);

            Run("click _genericPopup/_confirmButton\nwait 3");
            Assert.False(GameStateBehaviour.Instance.Settings.GoreOn.Value);
            // Once the choice is confirmed, the rating question is not asked again and the daily
            // level goes on to the HUD.
            Assert.False(UIManager._instance.ShouldShowRatingsSelect());
            Assert.Contains("_hudScreen", Open());
        }

        [Fact]
        public void TheResetProgressQuestionClosesOnCancelAndOnConfirmResetsToTheTitle()
        {
            Start();
            var shown = Run("click _settingGear\nwait 1\nclick _resetProgressButton\nwait 1\nshow");
            Assert.Contains("_genericPopup/_message: Erase all progress? This cannot be undone.", shown);
            Assert.Contains("_genericPopup/_confirmText: Confirm", shown);
            Assert.Contains("_genericPopup/_cancelText: Cancel", shown);
            // A Confirm pressed as the cancelled question goes away does not reset.
            Run("click _genericPopup/_cancelButton\naction Confirm\nwait 1");
            Assert.DoesNotContain("_genericPopup", Open());
            Assert.Contains("_settingsPopupHandHeldPrefab(Clone)", Open());

            // Confirming a fresh question erases progress, closes both popups and leaves the title
            // screen.
            Run("click _resetProgressButton\nwait 1\nclick _genericPopup/_confirmButton\nwait 1");
            Assert.DoesNotContain("_genericPopup", Open());
            Assert.DoesNotContain("_settingsPopupHandHeldPrefab", Open());
            Assert.Contains("_titleScreenHandHeldPrefab(Clone)", Open());
        }

        [Fact]
        public void TheWaitingIconIsUpWhileAPurchaseIsUnderWay()
        {
            Start();
            var log = Run($"click {Title}_playButton\nwait 2\naction Navigate_Right\nwait 1\nclick _frontendPayToUnlockButton\nwait 1\nclick _episodePack/_buyButton\nwait 1");
            // The checks compare positions in the log. The waiting icon must open before the
            // decline is logged and close after it. No approval was queued, so the purchase is
            // declined.
            var opened = log.IndexOf("menu=WaitingIconPopup, interaction=MenuOpened");
            Assert.True(opened >= 0);
            Assert.True(log.IndexOf("purchase of episode_2 declined") > opened);
            Assert.True(log.IndexOf("menu=WaitingIconPopup, interaction=MenuClosed") > log.IndexOf("purchase of episode_2 declined"));
            Assert.DoesNotContain("_waitingIconPopup", Open());
        }

        [Fact]
        public void AControllerDisconnectShowsItsNoticeUntilConfirmed()
        {
            Start();
            // Frames run between connecting and disconnecting, so the game sees a known controller
            // go away rather than no controller at all.
            HostInput.ConnectJoystick();
            Run("frames 2");
            HostInput.DisconnectJoystick();
            var shown = Run("frames 2\nshow");
            Assert.Contains("_controllerDisconnectPopup/_message: The controller is disconnected.", shown);
            Assert.Contains("_controllerDisconnectPopup/_confirmText: OK", shown);
            Run("click _controllerDisconnectPopup/_confirmButton");
            Assert.DoesNotContain("_controllerDisconnectPopup", Open());
        }
    }
}
