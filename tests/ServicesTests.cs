/*
 * Checks the game's outside services through TestHost and their log lines: the player group sent
 * to both analytics clients, the notification permission and schedule, an achievement and the
 * achievements and leaderboards UI, ad client choice and the debug popup, the rating prompt, audio
 * mixer volumes and music, and the bonus code. Scripts open the settings with _settingGear. Three
 * _maskButton clicks before that bring up the debug popup in the settings.
 */
using System.Linq;
using GameState;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ads, analytics, notifications, achievements, rating, audio and the debug popup, as the example runs them.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Plays from the title screen into the first level, swipes right then down, and waits ten
        /// seconds for the level to end.
        /// </summary>
        const string WinFirstLevel = "click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 4\nswipe right\nwait 1\nswipe down\nwait 10";

        [Fact]
        public void TheStartAssignsAGroupToBothClientsAndRecordsTheNotificationAnswer()
        {
            TestHost.FreshStart();
            // The player group event must reach both the analytics and the AppsFlyer clients.
            var log = TestHost.StartGame();
            Assert.Contains("Analytics event: Player Group", log);
            Assert.Contains("AppsFlyer event: Player Group", log);
            // The notification permission answer is logged, sent as an analytics event, and stored
            // as the allowedNotifications flag.
            Assert.Contains("Ask for permission result: True", log);
            Assert.Contains("Analytics event: Notifications {Allowed=True", log);
            Assert.Contains("title 'Mother is waiting', message 'Today's daily death is ready.'", log);
            Assert.True(GameStateBehaviour.Instance.UIGameModel.GetFlag("allowedNotifications"));

            // Closing the settings applies them and schedules the notifications again.
            Assert.Contains("Scheduled 2 notifications", TestHost.Run("click _settingGear\nwait 1\nclick _settingsPopupHandHeldPrefab(Clone)/_backButton\nwait 1"));

        }

        [Fact]
        public void ThirteenMaskTapsReportAnAchievementThatTheSettingsShowWithTheLeaderboards()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // Thirteen taps, each followed by a 0.6 second wait.
            var log = TestHost.Run("wait 1\n" + string.Concat(Enumerable.Repeat("click _maskButton\nwait 0.6\n", 13)));
            Assert.Contains("achievement unlocked: ach_chchchhahhahhah", log);

            // Waits, then opens settings and presses the achievements and leaderboards buttons.
            log = TestHost.Run("wait 2\nclick _settingGear\nwait 1\nclick _achievementsButton\nclick _leaderboardsButton");
            Assert.Contains("achievements UI (1 unlocked: ach_chchchhahhahhah)", log);
            Assert.Contains("leaderboards UI", log);
        }

        [Fact]
        public void TheAdClientComesFromTheRemoteSettingUnlessTheDebugPopupForcesOne()
        {
            TestHost.FreshStart();
            // At start the remote setting does not make Unity the ad client.
            Assert.Contains("AdClientIsUnity: False", TestHost.StartGame());
            // Three mask clicks before opening settings make the debug popup appear, and it shows
            // the current ad network.
            var log = TestHost.Run("wait 1\nclick _maskButton\nclick _maskButton\nclick _maskButton\nclick _settingGear\nwait 1\nshow");
            Assert.Contains("_debugPopup/_adNetworkText: IronSourceAdClient", log);

            // Looks up the combo box by its title, then presses its next button to force the Unity
            // ad client.
            var adClient = UIManager._instance._debugPopup._settingsRoot.GetComponentsInChildren<UISettingsComboBoxListItem>().First(c => c._title.text == "Force Unity Is Ad Client State");
            adClient._nextButton.onClick.Invoke();
            Assert.StartsWith("UnityAdClient", AdManager.Instance.GetAdClientName());
            // The forced client plays the bonus game ad, and the popup reports it finished.
            log = TestHost.Run("click _debugPopup/_playAd\nwait 1\nshow");
            Assert.Contains("Unity Ads: ad 'bonusGame", log);
            Assert.Contains("_debugPopup/_adStatus: Status: Finished", log);
        }

        [Fact]
        public void TheSecondLevelAsksForARatingAndConfirmingRequestsTheReview()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // The ad is declined; the second level starts with the prompt.
            var log = TestHost.Run(WinFirstLevel + "\naction Confirm\nwait 3\nclick _motherMessagePopup/_cancelButton\nwait 5\nshow");
            // After the first level is won and the ad is declined, the second level opens with the
            // rating prompt.
            Assert.Contains("_motherMessagePopup/_motherMessageText: Enjoying the hunt? Rate the game.", log);

            log = TestHost.Run("click _motherMessagePopup/_confirmButton");
            Assert.Contains("GoogleAppReview: review requested (Rate the game: Tell others what you think.)", log);
            // Confirming requests the review and records the choice as Rated.
            Assert.Equal(GameState.CloudServices.AppRatingChoice.Rated, GameStateBehaviour.Instance.AppRatingChoice);
        }

        [Fact]
        public void LevelMusicPlaysByNameVolumesReachTheMixerAndAdsMuteEverything()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var audio = AudioManagerBehaviour.Instance;
            float value;
            audio.Mixer.GetFloat("masterVol", out value);
            // Master volume starts at 0 dB.
            Assert.Equal(0f, value);
            AdManager.Instance.Show(AdManager.Placement.BonusGame, s => { });
            // One frame lets the ad's start take effect before the mixer is read.
            PlayerLoop.RunFrame();
            audio.Mixer.GetFloat("masterVol", out value);
            // While the ad plays, master is at -80 dB.
            Assert.Equal(-80f, value);

            TestHost.Run("click _settingGear\nwait 1");
            // A music slider value of 50 arrives at the mixer as -10 on musicVol.
            UIManager._instance._settingsPopup._musicSlider._slider.value = 50;
            audio.Mixer.GetFloat("musicVol", out value);
            Assert.Equal(-10f, value);

            TestHost.Run("click _settingsPopupHandHeldPrefab(Clone)/_backButton\nwait 1\nclick _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 4");
            // The camp level plays its music under the name bgm-camp.
            Assert.Equal("bgm-camp", audio.CurrentMusic);
            Assert.True(audio.MusicAudioSource.isPlaying);

            // A missing outro, with no default outro either, leaves the music as it is.
            audio.PlayMusicOnce("OutroCutsceneCamp");
            // No outro is found, so the level music keeps playing.
            Assert.Equal("bgm-camp", audio.CurrentMusic);
        }

        [Fact]
        public void ABonusCodeActsOnlyInDevelopmentMode()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var settings = UIManager._instance._settingsPopup;
            TestHost.Run("click _settingGear\nwait 1\nclick _bonusCodeButton");
            // An eight digit date code, read as year, month and day when development mode is on.
            settings._bonusCodeInputField.text = "20270101";
            // Outside development mode the code is ignored and the popup stays open.
            Assert.DoesNotContain("Using Date", TestHost.Run("click _bonusCodePopup_EnterButton"));
            Assert.True(settings._bonusCodePopup.activeSelf);

            ((GameStateBehaviour)GameStateBehaviour.Instance).DevelopmentMode = true;
            // In development mode the same code is parsed as 2027-01-01 and the popup closes.
            Assert.Contains("Using Date: " + new System.DateTime(2027, 1, 1).ToShortDateString(), TestHost.Run("click _bonusCodePopup_EnterButton"));
            Assert.False(settings._bonusCodePopup.activeSelf);
        }
    }
}
