/*
 * Exercises the game model without the frontend. TestHost.NewGame builds a fresh model, on which
 * levels are started and ended, purchases are approved through UnityPurchasing.TestApprove, loot
 * and trades are applied, and saves are round-tripped through JsonUtility. Each test starts with
 * FreshStart so that content edits and approvals don't leak between tests. The last test instead
 * uses the live GameStateBehaviour after StartGame, because ResetProgress is reached through it.
 */
using System.Collections.Generic;
using System.Linq;
using GameState;
using GameState.CloudServices;
using GameState.Loot;
using GameState.Loot.Trades;
using GameState.Persistence.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameModelTests
    {
        [Fact]
        public void NewGameStartsAtTheFirstLevelWithTheFirstKiller()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();

            var first = game.DefaultSeries.Episodes[0];
            Assert.False(first.Locked);
            // A new game selects the first level, locks the second and locks the paid episode.
            Assert.Same(first.Levels[0], first.SelectedLevel);
            Assert.True(first.Levels[1].Locked);
            Assert.True(game.AllEpisodes[1].Locked);
            Assert.Same(first.DefaultCharacter, game.CurrentCharacter);
            // Unarmed is the current weapon and is unlocked, so the player has something to use
            // before owning any weapon.
            Assert.Same(game.UnarmedWeapon, game.CurrentWeapon);
            Assert.False(game.UnarmedWeapon.Locked);
        }

        [Fact]
        public void WinningALevelUnlocksAndSelectsTheNextAndCountsTheBodies()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            var level = game.AllEpisodicLevels[0];

            level.LevelStarted();
            // Bodies are added to the character during play and are counted into the game's totals
            // when the level ends. Here 3 bodies and 12 seconds give TotalBodyCount 3 and
            // TotalSecondsPlayed 12.
            game.CurrentCharacter.AddToBodyCount(3);
            level.LevelEnded(true, false, 12f);

            var episode = level.Episode;
            Assert.False(episode.Levels[1].Locked);
            Assert.Same(episode.Levels[1], episode.SelectedLevel);
            Assert.Same(level, game.PlayingLevel);
            Assert.Equal(3, game.TotalBodyCount);
            Assert.Equal(12, game.TotalSecondsPlayed);
            // The win flags the game for saving; nothing here writes the save.
            Assert.True(game.IsSaveFlagged);
        }

        [Fact]
        public void PurchasedEpisodeUnlocksWithItsKillerAndSkipsStayPassedNotCompleted()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            var paid = game.AllEpisodes[1];
            // Before the purchase, the paid episode's killer is locked, and choosing him throws.
            Assert.Throws<System.Exception>(() => game.ChangeCurrentCharacter(paid.DefaultCharacter));

            object bought = null;
            // The approval is queued for this product ID so the next purchase succeeds, and the
            // success callback receives the episode itself.
            UnityEngine.Purchasing.UnityPurchasing.TestApprove("episode_2");
            game.Store.PurchaseEpisode(paid, r => bought = r, () => { });

            Assert.Same(paid, bought);
            Assert.False(paid.Locked);
            Assert.False(paid.DefaultCharacter.Locked);
            game.ChangeCurrentCharacter(paid.DefaultCharacter);
            Assert.Same(paid.DefaultCharacter, game.CurrentCharacter);

            var level = paid.Levels[0];
            level.LevelStarted();
            // Ending with the first flag false and the second true is a skip. It leaves the level
            // not completed but still opens the next one.
            level.LevelEnded(false, true, 5f);
            Assert.False(level.Completed);
            Assert.False(paid.Levels[1].Locked);
        }

        [Fact]
        public void AKillerWhoseWeaponIsStillLockedBringsItWhenHeBecomesThePlayers()
        {
            TestHost.FreshStart();
            // Content whose episode killer comes free with the episode, without his weapon.
            TestHost.LoadGameConfig().Characters.First(c => c.name == "killer_2").RequiresPurchase = false;
            var game = TestHost.NewGame();
            UnityEngine.Purchasing.UnityPurchasing.TestApprove("episode_2");
            game.Store.PurchaseEpisode(game.AllEpisodes[1], r => { }, () => { });
            var killer = game.AllEpisodes[1].DefaultCharacter;
            Assert.True(killer.DefaultWeapon.Locked);

            // Making him the current character unlocks his default weapon with one copy and equips
            // it.
            game.ChangeCurrentCharacter(killer);
            Assert.False(killer.DefaultWeapon.Locked);
            Assert.Equal(1, killer.DefaultWeapon.Quantity);
            Assert.Same(killer.DefaultWeapon, game.CurrentWeapon);
        }

        [Fact]
        public void AFullBloodlustMeterDropsAWeaponThatWaitsToBeRevealed()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();

            // Adding 40 returns 40 and drops nothing. Adding 70 more makes 110, which fills the
            // meter once and leaves 10, giving one pending drop.
            Assert.Equal(40, game.Loot.AddCurrency(40));
            Assert.False(game.Loot.IsLootDropPending);
            game.Loot.AddCurrency(70);

            Assert.True(game.Loot.IsLootDropPending);
            Assert.Equal(1, game.Loot.LootDropCount);
            Assert.Equal(10, game.Loot.Currency);
            // Taking the pending drop yields one weapon, unlocked with one copy, and nothing is
            // left pending.
            var dropped = game.Loot.GetNextPendingLootDropItems().Cast<GameState.Models.WeaponModel>().Single();
            Assert.False(dropped.Locked);
            Assert.Equal(1, dropped.Quantity);
            Assert.False(game.Loot.IsLootDropPending);
        }

        [Fact]
        public void ATradeOfARecipesThreeWeaponsGivesItsPrize()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            // The recipe for chainsaw is machete, bat and knife. Each is unlocked and given one
            // copy so that the trade can use it up.
            var ingredients = new[] { "machete", "bat", "knife" }.Select(game.FindWeapon).ToArray();
            foreach (var w in ingredients)
            {
                w.Unlock();
                w.IncrementQuantity();
            }

            var prize = new WeaponLootTrade(game).DoTrade(ingredients.Cast<ILootItem>());

            Assert.Equal("chainsaw", prize.ID);
            Assert.Equal(1, game.FindWeapon("chainsaw").Quantity);
            Assert.All(ingredients, w => Assert.Equal(0, w.Quantity));
            // Every ingredient is now at zero copies, so the same trade is refused with
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => new WeaponLootTrade(game).DoTrade(ingredients.Cast<ILootItem>()));

            // One copy of a weapon cannot fill two slots.
            var bat = game.FindWeapon("bat");
            bat.IncrementQuantity();
            game.FindWeapon("knife").IncrementQuantity();
            // The bat and the knife are back to one copy each. Listing the bat twice needs two
            // bats, so the trade throws and the bat keeps its single copy.
            Assert.Throws<System.ArgumentException>(() => new WeaponLootTrade(game).DoTrade(new ILootItem[] { bat, bat, game.FindWeapon("knife") }));
            Assert.Equal(1, bat.Quantity);
        }

        [Fact]
        public void DailyDeathCountsOneWinADayAndAFullStreakGivesLoot()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            // Today's daily level is available until it is won, and one win counts one day of the
            // streak.
            var today = game.Daily.FindCurrentDailyLevel();
            Assert.True(game.Daily.IsLevelAvailable);

            today.LevelStarted();
            today.LevelEnded(true, false, 30f);

            Assert.False(game.Daily.IsLevelAvailable);
            Assert.Equal(1, game.Daily.StreakCounter);
            // FinishStreak throws while the streak is short.
            Assert.Throws<System.Exception>(() => game.Daily.FinishStreak());
            // The remaining StreakLength − 1 days are added through FinishedPlayingLevel directly,
            // without playing more wins.
            for (var i = 1; i < game.Daily.StreakLength; i++)
            {
                game.Daily.FinishedPlayingLevel(today);
            }
            // A full streak gives three weapons, at least one of them Tier3, and resets the
            // counter to 0.
            var loot = game.Daily.FinishStreak().Cast<GameState.Models.WeaponModel>().ToList();
            Assert.Equal(3, loot.Count);
            Assert.Contains(loot, w => w.Tier == GameState.Models.WeaponTier.Tier3);
            Assert.Equal(0, game.Daily.StreakCounter);

            // The day's win, saved, is read back on a device in another language.
            var json = JsonUtility.ToJson(game.ToPersistableObject());
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // The save is loaded under fr-FR, whose formats differ from the invariant ones, so a
            // culture-dependent parse of the daily record would lose today's win.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                var loaded = TestHost.NewGame();
                loaded.ApplyPersistedGameState(JsonUtility.FromJson<PersistGameState>(json));
                Assert.False(loaded.Daily.IsLevelAvailable);
                Assert.True(loaded.Daily.FindCurrentDailyLevel().Completed);
            }
            finally
            {
                // The culture is restored in finally so later tests don't run under French
                // settings, even when an assertion fails.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ASavedGameComesBackWithItsProgressChoicesAndFlags()
        {
            TestHost.FreshStart();
            var game = TestHost.NewGame();
            var level = game.AllEpisodicLevels[0];
            level.LevelStarted();
            game.CurrentCharacter.AddToBodyCount(2);
            level.LevelEnded(true, false, 8f);
            game.Loot.AddCurrency(30);
            // The rating choice and the flags are part of the persisted state, as the checks after
            // loading show.
            game.UpdateRatingChoice(AppRatingChoice.Declined);
            game.Flags["HasSeen_RatingSelect"] = true;

            var json = JsonUtility.ToJson(game.ToPersistableObject());
            var loaded = TestHost.NewGame();
            loaded.ApplyPersistedGameState(JsonUtility.FromJson<PersistGameState>(json));

            Assert.True(loaded.AllEpisodicLevels[0].Completed);
            Assert.False(loaded.AllEpisodicLevels[1].Locked);
            Assert.Same(loaded.AllEpisodicLevels[1], loaded.AllEpisodes[0].SelectedLevel);
            Assert.Equal(2, loaded.TotalBodyCount);
            Assert.Equal(30, loaded.Loot.Currency);
            Assert.Equal(AppRatingChoice.Declined, loaded.AppRatingChoice);
            Assert.True(loaded.Flags["HasSeen_RatingSelect"]);
            // The IDs are compared because the loaded model holds its own level objects.
            Assert.Equal(game.PlayingLevel.ID, loaded.PlayingLevel.ID);

            // NewGame on the loaded model wipes progress: level 2 locks again and the body count
            // returns to 0.
            loaded.NewGame();
            Assert.True(loaded.AllEpisodicLevels[1].Locked);
            Assert.Equal(0, loaded.TotalBodyCount);
        }
    
        [Fact]
        public void ResetProgressForgetsTheLevelsButKeepsWhatWasBought()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var game = GameStateBehaviour.Instance;
            // The level is played through the live LevelRunner, and episode 2 is bought through
            // the UI model, so that both progress and a purchase exist before the reset.
            game.LevelRunner.SetLevel("e1_l1");
            game.LevelRunner.StartPlay();
            game.LevelRunner.WinLevel();
            UnityEngine.Purchasing.UnityPurchasing.TestApprove("episode_2");
            var paid = game.UIGameModel.FindEpisode("episode_2");
            paid.Buy(e => { }, () => { });
            Assert.False(paid.Locked);

            game.ResetProgress();
            // One second of the player loop lets the reset complete. Afterwards the win is gone,
            // while the bought episode and its killer stay unlocked.
            PlayerLoop.RunSeconds(1f);

            Assert.False(game.UIGameModel.FindLevel("e1_l1").Completed);
            Assert.False(game.UIGameModel.FindEpisode("episode_2").Locked);
            Assert.False(game.UIGameModel.FindCharacter("killer_2").Locked);
        }

    }
}
