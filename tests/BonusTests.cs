using System.Linq;
using System.Reflection;
using GameState;
using GameState.UIModels;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The bonus kill and what it feeds, as the example plays them: the slider, the bloodlust fill and its
    /// reward, the ad offer, the Murder Marathon, the Daily Death streak, and the weapon trade.
    /// </summary>
    public class BonusTests
    {
        // Episode 1 level 1's solution.
        const string WinLevel1 = "\nswipe right\nwait 1\nswipe down";
        // The slider starts as the bonus screen opens, a few frames after the last swipe; it takes taps
        // once the fade is done (1 s), and at difficulty 1 a tap 1.4-1.6 s in is a hit.
        const string Hit = "\nwait 1.6\naction Confirm";
        const string Miss = "\nwait 1.3\naction Confirm";
        const string BackToTitle = "click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\nclick _frontendBackButton\nwait 2";

        string _log = "";

        string Run(string commands)
        {
            var printed = TestHost.Run(commands);
            _log += printed;
            return printed;
        }

        void StartGame()
        {
            TestHost.FreshStart();
            _log += TestHost.StartGame();
        }

        static GameUIModel UI { get { return GameStateBehaviour.Instance.UIGameModel; } }

        static GameModel Model
        {
            get { return (GameModel)typeof(GameStateBehaviour).GetField("_gameModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameStateBehaviour.Instance); }
        }

        /// <summary>The copies the player owns, besides the starting weapon.</summary>
        static int OwnedWeapons()
        {
            return UI.Weapons.Where(w => w != UI.UnarmedWeapon).Sum(w => w.Quantity);
        }

        [Fact]
        public void AHitFillsTheMeterAndTheRevealShowsTheDroppedWeaponThenTheNextLevelStarts()
        {
            StartGame();
            // Content whose weapons earn an achievement when they are won: it is sent once the reveal is dismissed.
            var config = StartGameBehaviour.Instance.GameConfig;
            var bronze = config.Achievements.Unique.First(u => u.Type == Config.AchievementType.BronzeWeapon);
            foreach (var w in config.WeaponList.AllWeapons) w.UnlockAchievement = bronze;
            Run(TestHost.PlayFirstLevel + WinLevel1 + Hit + "\nwait 4");
            Assert.Contains("Bloodlust rank after : 2", _log);
            Assert.Contains("_rewardRevealPopup", TestHost.Show());

            Run("action Confirm");
            Assert.Contains("_rewardRevealPopup/_weaponName: ", TestHost.Show());
            Assert.Equal(1, OwnedWeapons());
            Assert.DoesNotContain("achievement unlocked: ach_bronzeweapon", _log);
            Run("action Confirm\nwait 4");
            Assert.Contains("achievement unlocked: ach_bronzeweapon", _log);
            Assert.Contains("Open: _hudScreen", TestHost.Show());
            Assert.Equal("e1_l2", UI.PlayingLevel.ID);
            Assert.DoesNotContain("Exception:", _log);
        }

        [Fact]
        public void AMissOffersAnAdToAPlayerWhoBoughtNothingAndTheAdAddsAFullMeter()
        {
            StartGame();
            Run(TestHost.PlayFirstLevel + WinLevel1 + Miss + "\nwait 4");
            Assert.Contains("Bloodlust rank after : 1", _log);
            Assert.Contains("_motherMessageText: Watch a short ad to double your bloodlust?", TestHost.Show());

            Run("click _motherMessagePopup/_confirmButton\nwait 4\naction Confirm");
            Assert.Contains("rewarded video 'BonusGame' finished", _log);
            Assert.Contains("_rewardRevealPopup/_weaponName: ", TestHost.Show());
            Assert.Equal(1, OwnedWeapons());
            // 25 for the miss and 100 for the ad: one drop, and a quarter of the next meter.
            Assert.Equal(0.25f, UI.NormalizedBloodlustFillAmount);
            Assert.DoesNotContain("Exception:", _log);
        }

        [Fact]
        public void AMissGivesAPayerTheFreeBloodlustWithoutAnAd()
        {
            StartGame();
            UnityEngine.Purchasing.UnityPurchasing.TestApprove("episode_2");
            UI.FindEpisode("episode_2").Buy(e => { }, () => { });
            Run(TestHost.PlayFirstLevel + WinLevel1 + Miss + "\nwait 4");
            Assert.Contains("_motherMessageText: You missed, but Mother is proud of you.", TestHost.Show());

            // A full meter's worth, as the ad would give: the dropped weapon is revealed.
            Run("click _motherMessagePopup/_confirmButton\nwait 4");
            Assert.Contains("_rewardRevealPopup", TestHost.Show());
            Assert.DoesNotContain("rewarded video", _log);
            Assert.DoesNotContain("Exception:", _log);
        }

        [Fact]
        public void AMurderMarathonRunsUntilTheSecondMissAndKeepsItsRecords()
        {
            StartGame();
            Model.FindLevel("e1_l1").LevelEnded(true, false, 1f);
            Run(BackToTitle + "\nclick _murderMarathonButton\nwait 2");
            Assert.Contains("_murderMarathonScreen/_timesPlayedValue: 0", TestHost.Show());

            // Hit, hit (the slider speeds up by the marathon's modifier each round: a slower one
            // would not yet be in the target), miss, miss.
            Run("click _frontendPlayButton\nwait 1\nclick _goreButton\nframes 103\naction Confirm\nframes 67\naction Confirm\nframes 55\naction Confirm\nframes 58\naction Confirm\nframes 40");
            var killCount = TestHost.Show();
            Assert.Contains("_murderMarathonKillCountValue: 2", killCount);
            Assert.Contains("_murderMarathonKillCountJudgement: Warming up", killCount);

            Run("wait 5");
            var stats = TestHost.Show();
            Assert.Contains("Open: _murderMarathonScreen", stats.Replace("_motherMessagePopup, ", ""));
            Assert.Contains("_bestStreakValue: 2", stats);
            Assert.Contains("_timesPlayedValue: 1", stats);
            Assert.Contains("_overallKillsValue: 2", stats);
            Assert.DoesNotContain("Exception:", _log);
        }

        [Fact]
        public void TheDailyDeathWinMarksTheStreakAndAFullStreakDropsItsLoot()
        {
            StartGame();
            Model.FindLevel("e1_l1").LevelEnded(true, false, 1f);
            Run(BackToTitle + "\nclick _dailyDeathButton\nwait 2\nclick _frontendPlayButton\nwait 2\nclick _frontendPlayButton\nwait 1\nclick _goreButton\nwait 3");
            // Today's level is one of three: the victim is right of the killer, except in daily_2.
            var first = Model.Daily.FindCurrentDailyLevel().LevelConfig.XmlFile.name == "daily_2" ? "left" : "right";
            Run("swipe " + first + "\nwait 1\nswipe left\nwait 1\nswipe down" + Hit + "\nwait 4\naction Confirm\naction Confirm\nwait 3");
            Assert.Contains("_dailyDeathScreen/_streakText: 1 of 3 days complete", TestHost.Show());
            Assert.Contains("Analytics event: Daily Level Started {", _log);
            Assert.Contains("Analytics event: Daily Level Finished {", _log);
            var marks = UIManager._instance._dailyDeathScreen._streakMarkRoots.Select(r => r._streakMark._animator.GetCurrentAnimatorStateInfo(0)).ToList();
            Assert.True(marks[0].IsName("Complete"));
            Assert.True(marks[1].IsName("Initial") && marks[2].IsName("Initial"));

            // Two more days won make the streak full; the screen then drops its loot.
            var today = Model.Daily.FindCurrentDailyLevel();
            Model.Daily.FinishedPlayingLevel(today);
            Model.Daily.FinishedPlayingLevel(today);
            var owned = UI.Weapons.Sum(w => w.Quantity);
            Run("click _frontendBackButton\nwait 2\nclick _dailyDeathButton\nwait 2");
            Assert.Contains("_streakText: 3 of 3 days complete", TestHost.Show());
            Run("action Confirm\naction Confirm\naction Confirm\naction Confirm\nwait 2");
            Assert.Contains("_streakText: 0 of 3 days complete", TestHost.Show());
            Assert.Equal(owned + 3, UI.Weapons.Sum(w => w.Quantity));
            Assert.DoesNotContain("Exception:", _log);
        }

        [Fact]
        public void ThreeWeaponsPutInTheTradeSlotsWithTheKeysTradeForTheRecipePrizeWhichIsThenEquipped()
        {
            StartGame();
            Run(TestHost.PlayFirstLevel);
            foreach (var id in new[] { "machete", "bat", "knife" })
            {
                var weapon = Model.AllWeapons.First(w => w.ID == id);
                if (weapon.Locked) weapon.Unlock();
                weapon.IncrementQuantity();
            }
            // Three weapons of a tier: Mother explains the trade on the first visit. The keys start on
            // the equipped item (unarmed), and the three weapons follow it on the first page.
            Run("click _weaponSelectButton\nwait 1\nclick _motherMessagePopup/_confirmButton\nwait 1");
            for (var i = 0; i < 3; i++) Run("action Navigate_Right\naction WeaponSelect_SelectForTrade");
            Assert.Null(UIManager._instance._weaponSelectPopup.GetFirstEmptyTradeItem());

            Run("click _completeTradeButton\nwait 1\naction Confirm");
            Assert.Contains("_rewardRevealPopup/_weaponName: Chainsaw", TestHost.Show());
            Run("action Confirm\nwait 1\nclick weapon_chainsaw\nwait 1");
            Assert.False(UIManager._instance._rewardRevealPopup.IsEnabled());
            Assert.Equal("chainsaw", UI.CurrentWeapon.ID);
            Assert.Equal(0, UI.FindWeapon("bat").Quantity);
            Assert.DoesNotContain("Exception:", _log);
        }
    }
}
