/*
 * Drives the store popup and paywall through TestHost: an unpaid and an approved purchase of the
 * episode 2 pack, the bundle's reward reveal, restoring purchases and the offline paywall message,
 * and the debug popup's purchase state combo box. A purchase succeeds only after
 * UnityPurchasing.TestApprove has been called for its product id; otherwise the click is logged as
 * declined. Each test checks the log and UI tree returned by TestHost, and the lock state on the
 * UI game model.
 */
using System;
using System.Collections.Generic;
using GameState;
using GameState.Interfaces;
using GameState.Models.Products;
using GameState.UIModels;
using Purchasing;
using UnityPurchasing = UnityEngine.Purchasing.UnityPurchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The store and the paywall, as the example runs them: only the test's own approval pays.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// From the title screen, moves right to episode 2 and presses its pay-to-unlock button,
        /// which opens the store.
        /// </summary>
        const string OpenStoreAtEpisode2 = "click _titleScreenHandHeldPrefab(Clone)/_playButton\nwait 2\naction Navigate_Right\nwait 1\nclick _frontendPayToUnlockButton\nwait 1";

        [Fact]
        public void AnUnpaidPurchaseKeepsEpisode2LockedAndAnApprovedOneUnlocksItWithItsKillerAndEndsTheAds()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            var ui = GameStateBehaviour.Instance.UIGameModel;
            // The second episode of the first series, which is the one episode_2 unlocks.
            var episode = ui.Series[0].Episodes[1];
            TestHost.Run(OpenStoreAtEpisode2);
            var shown = TestHost.Show();
            Assert.Contains("_episodePack/_price: $2.99", shown);
            Assert.Contains("_megaBundle/_price: $4.99", shown);

            // Without a test approval the purchase is declined as not paid, and nothing unlocks.
            Assert.Contains("purchase of episode_2 declined: not paid", TestHost.Run("click _episodePack/_buyButton\nwait 1"));
            Assert.True(episode.Locked);
            Assert.False(ui.IsAnyProductPurchased());

            // The store is opened again, then the purchase is approved.
            TestHost.Run("click _frontendPayToUnlockButton\nwait 1");
            UnityPurchasing.TestApprove("episode_2");
            var log = TestHost.Run("click _episodePack/_buyButton\nwait 1");
            Assert.Contains("purchase of episode_2 processed: Complete", log);
            // The store opened twice, and one click asks the store once.
            Assert.DoesNotContain("declined", log);
            Assert.DoesNotContain("Exception:", log);
            // The purchase unlocks the episode and its default character, and ads are no longer
            // offered.
            Assert.False(episode.Locked);
            Assert.False(episode.DefaultCharacter.Locked);
            Assert.True(ui.IsAnyProductPurchased());
            Assert.False(ui.ShouldOfferAdNow());
        }

        [Fact]
        public void TheBundleOpensItsWeaponCrateInTheRewardRevealThenClosesTheStore()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            TestHost.Run(OpenStoreAtEpisode2);
            UnityPurchasing.TestApprove("dlc_bundle");
            // Buys the bundle and confirms. The reward reveal shows a weapon name while the store
            // is still open underneath.
            var log = TestHost.Run("click _megaBundle/_buyButton\nwait 2\naction Confirm\nshow");
            Assert.Contains("_rewardRevealPopup/_weaponName: ", log);
            Assert.Contains("_storePopup/_megaBundle/", log);

            // Three more confirms close the reveal and the store. The bundle also unlocks episode
            // 2.
            log = TestHost.Run("action Confirm\naction Confirm\naction Confirm\nwait 2\nshow");
            Assert.DoesNotContain("_storePopup", log);
            Assert.DoesNotContain("Exception:", log);
            Assert.False(GameStateBehaviour.Instance.UIGameModel.Series[0].Episodes[1].Locked);
        }

        [Fact]
        public void RestoreFromTheSettingsEndsInItsPopupAndOfflineThePaywallSaysPurchasingIsUnavailable()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            TestHost.Run("click _settingGear\nwait 1");
            // The button is hidden on this platform; its listener is the settings popup's own.
            UIManager._instance._settingsPopup._restorePurchasesButton.onClick.Invoke();
            // With nothing to restore, the generic popup reports it.
            Assert.Contains("_genericPopup/_message: No purchases could be restored.", TestHost.Run("wait 1\nshow"));

            // Offline status makes the paywall refuse to open the store.
            InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.Offline;
            var log = TestHost.Run("click _genericPopup/_confirmButton\nclick _settingsPopupHandHeldPrefab(Clone)/_backButton\nwait 1\n" + OpenStoreAtEpisode2 + "\nshow");
            // Reset before the assertions, so a failing assertion cannot leave later tests
            // offline.
            InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.NetVerified;
            Assert.Contains("_genericPopup/_message: Purchases are not available right now.", log);
            Assert.DoesNotContain("_storePopup", log);
        }

        [Fact]
        public void OutsideDevelopmentBuildsTheDebugPopupOffersNoForcedPurchases()
        {
            TestHost.FreshStart();
            TestHost.StartGame();
            // Three mask taps before the settings open the debug popup and its Force Purchase
            // State combo box.
            var log = TestHost.Run("wait 1\nclick _maskButton\nclick _maskButton\nclick _maskButton\nclick _settingGear\nwait 1\nshow");
            Assert.Contains("_comboBoxListItemPrefab(Clone)/_title: Force Purchase State", log);

            // Normal, NoPurchases, and round to Normal again: Purchases is offered only in debug builds.
            Assert.Contains("_comboBoxListItemPrefab(Clone)/_value: NoPurchases", TestHost.Run("click _comboBoxListItemPrefab(Clone)/_nextButton\nshow"));
            // A second press wraps around to Normal, since this build offers no Purchases value,
            // and no product counts as purchased.
            Assert.Contains("_comboBoxListItemPrefab(Clone)/_value: Normal", TestHost.Run("click _comboBoxListItemPrefab(Clone)/_nextButton\nshow"));
            Assert.False(GameStateBehaviour.Instance.UIGameModel.IsAnyProductPurchased());
        }
    }
}
