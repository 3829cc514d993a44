/*
 * Builds named analytics events as string-keyed dictionaries and sends each one to every
 * registered AnalyticsClientBase. Callers register clients with AddClient and then call one of the
 * helper methods. Each helper fills a fresh dictionary and hands it to RecordAnalyticsEvent, which
 * forwards that same dictionary to each client in registration order. Many helpers also append a
 * shared set of context fields (episodeId, levelId, totalSecondsPlayed, totalBodyCount,
 * currentBloodLustLevel), read from GameStateBehaviour.Instance when the event is built, so that
 * singleton and its UIGameModel must exist before those helpers run. Events recorded while no
 * client is registered reach nobody and are not kept for later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState;
using GameState.UIModels;
using UnityEngine;

namespace AnalyticsClient
{
    public class AnalyticsClientManager
    {
        #region Constructor

        public AnalyticsClientManager()
        {
            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A client already in the list is ignored, so a client added twice still receives each
        /// event once.
        /// </summary>
        public void AddClient(AnalyticsClientBase client)
        {
            if (_clients.Contains(client))
                return;
            
            _clients.Add(client);
        }

        /// <summary>
        /// Removing a client that was never added leaves the list unchanged, because List.Remove
        /// just returns false.
        /// </summary>
        public void RemoveClient(AnalyticsClientBase client)
        {
            _clients.Remove(client);
        }

        #endregion

        #region Analytic Helpers

        /// <summary>
        /// Returns the player's persistent group number, 1 to 4, choosing and storing it in
        /// PlayerPrefs only when no group is stored yet. The 'Player Group' event is sent only on
        /// that first assignment, so clients registered after it never receive it for this stored
        /// value.
        /// </summary>
        public int AssignPlayerGroup()
        {
            string preferenceID = "PlayerGroup";
            if (!PlayerPrefs.HasKey(preferenceID))
            {
                // Random.Range with int bounds excludes the maximum, so this yields 0 to 3. Adding
                // 1 gives 1 to 4; for example, a roll of 3 stores group 4.
                int group = UnityEngine.Random.Range(0, 4) + 1;
                PlayerPrefs.SetInt(preferenceID, group);

                string eventID = "Player Group";
                Dictionary<string, object> analyticsData = new Dictionary<string, object>();
                analyticsData.Add("Group Number", group);
                RecordAnalyticsEvent(eventID, analyticsData);

                UnityEngine.Debug.Log("Analytics player group assigned: " + group);
            }
            else
            {
                UnityEngine.Debug.Log("Analytics player group was previously assigned the value: " + PlayerPrefs.GetInt(preferenceID));
            }

            // The value is read back from PlayerPrefs on both paths, so the caller always gets the
            // stored group, not a local copy.
            return PlayerPrefs.GetInt(preferenceID);
        }

        /// <summary>
        /// Like InitialGoreChoice below, this event carries only its one flag and none of the
        /// game-state context fields.
        /// </summary>
        public void AllowedNotifications(bool allowed)
        {
            string eventID = "Notifications";
            var analyticsData = new Dictionary<string, object>();            
            analyticsData.Add("Allowed", allowed);
            RecordAnalyticsEvent(eventID, analyticsData);
        }

        public void InitialGoreChoice(bool goreOn)
        {
            string eventID = "Initial Gore Choice";
            var analyticsData = new Dictionary<string, object>();            
            analyticsData.Add("Gore On", goreOn);
            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// Each key is added once per dictionary. Dictionary.Add throws on a repeated key, so a new
        /// field here needs a name not already used in this event.
        /// </summary>
        public void LevelStarted(int episodeNumber, int levelNumber, int numTimesPlayed, string characterID, string weaponID, int numUniqueWeapons, int totalWeapons)
        {
            string eventID = "Level Started";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Episode", episodeNumber);
            analyticsData.Add("Level", levelNumber);
            analyticsData.Add("Num Times Played", numTimesPlayed);
            analyticsData.Add("Character ID", characterID);
            analyticsData.Add("Weapon ID", weaponID);
            analyticsData.Add("Unique Weapons", numUniqueWeapons);
            analyticsData.Add("Total Weapons", totalWeapons);
            
            RecordAnalyticsEvent(eventID, analyticsData);
        }
        
        /// <summary>
        /// Carries the same Episode, Level and Weapon ID keys as 'Level Started', plus the outcome
        /// flags and counters supplied by the caller.
        /// </summary>
        public void LevelFinished(int episodeNumber, int levelNumber, bool won, bool skipped, bool quit, int solveTime,
            bool usedHint, int rewindCount, int restartCount, int numTimesWon, int numTimesSkipped, string weaponID)
        {
            string eventID = "Level Finished";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Episode", episodeNumber);
            analyticsData.Add("Level", levelNumber);
            analyticsData.Add("Won", won);
            analyticsData.Add("Skipped", skipped);
            analyticsData.Add("Quit", quit);
            analyticsData.Add("Solve Time", solveTime);
            analyticsData.Add("Used Hint", usedHint);
            analyticsData.Add("Rewind Count", rewindCount);
            analyticsData.Add("Restart Count", restartCount);
            analyticsData.Add("Num Times Won", numTimesWon);
            analyticsData.Add("Num Times Skipped", numTimesSkipped);
            analyticsData.Add("Weapon ID", weaponID);
            
            RecordAnalyticsEvent(eventID, analyticsData);
        }
        
        /// <summary>
        /// Daily levels are identified by their date, split into Year, Month and Day, instead of by
        /// episode and level numbers.
        /// </summary>
        public void DailyLevelStarted(int year, int month, int day, int streakCounter, string weaponID, int numUniqueWeapons, int totalWeapons)
        {
            string eventID = "Daily Level Started";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Year", year);
            analyticsData.Add("Month", month);
            analyticsData.Add("Day", day);
            analyticsData.Add("Streak Counter", streakCounter);
            analyticsData.Add("Weapon ID", weaponID);
            analyticsData.Add("Unique Weapons", numUniqueWeapons);
            analyticsData.Add("Total Weapons", totalWeapons);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        public void DailyLevelFinished(int year, int month, int day, int streakCounter, bool won, bool skipped,
            bool quit, int solveTime, bool usedHint, int rewindCount, int restartCount, string weaponID)
        {
            string eventID = "Daily Level Finished";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Year", year);
            analyticsData.Add("Month", month);
            analyticsData.Add("Day", day);
            analyticsData.Add("Streak Counter", streakCounter);
            analyticsData.Add("Won", won);
            analyticsData.Add("Skipped", skipped);
            analyticsData.Add("Quit", quit);
            analyticsData.Add("Solve Time", solveTime);
            analyticsData.Add("Used Hint", usedHint);
            analyticsData.Add("Rewind Count", rewindCount);
            analyticsData.Add("Restart Count", restartCount);
            analyticsData.Add("Weapon ID", weaponID);

            RecordAnalyticsEvent(eventID, analyticsData);
        }
        
        /// <summary>
        /// Only the three arguments are sent; no game-state context fields are added.
        /// </summary>
        public void EpisodeFinished(int episodeNumber, int numLevelsWon, int numLevelsSkipped)
        {
            string eventID = "Episode Finished";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Episode", episodeNumber);
            analyticsData.Add("Num Levels Won", numLevelsWon);
            analyticsData.Add("Num Levels Skipped", numLevelsSkipped);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// The unlocked and total counts for each of the three tiers go in separate keys, so the
        /// event always has seven fields.
        /// </summary>
        public void BloodlustLevelUp(int bloodlustLevel, int unlockedTier1, int unlockedTier2, int unlockedTier3, int numTier1, int numTier2, int numTier3)
        {
            string eventID = "BloodLust Level Up";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Level", bloodlustLevel);
            analyticsData.Add("Unlocked Tier 1", unlockedTier1);
            analyticsData.Add("Unlocked Tier 2", unlockedTier2);
            analyticsData.Add("Unlocked Tier 3", unlockedTier3);
            analyticsData.Add("Num Tier 1", numTier1);
            analyticsData.Add("Num Tier 2", numTier2);
            analyticsData.Add("Num Tier 3", numTier3);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// The kill count and bloodlust earned are recorded exactly as passed.
        /// </summary>
        public void PlayedMurderMarathon(int numKills, int bloodlustEarned)
        {
            string eventID = "Murder Marathon";
            Dictionary<string, object> analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Num Kills", numKills);
            analyticsData.Add("Bloodlust Earned", bloodlustEarned);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// The price is sent as the localized string the caller supplies, not as a number.
        /// </summary>
        public void BoughtEpisode(int episodeNumber, int numEpisodesUnlocked, int numEpisodesPrevPurchased, string localizedPrice)
        {
            string eventID = "Bought Episode";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Episode", episodeNumber);
            analyticsData.Add("Num Episodes Played", numEpisodesUnlocked);
            analyticsData.Add("Num Episodes Prev Purchased", numEpisodesPrevPurchased);
            analyticsData.Add("Localized Price", localizedPrice);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// Has the same shape as BoughtEpisode, keyed by character ID instead of episode number.
        /// </summary>
        public void BoughtCharacter(string characterID, int numCharactersUnlocked, int numCharactersPrevPurchased, string localizedPrice)
        {
            string eventID = "Bought Character";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Character ID", characterID);
            analyticsData.Add("Num Characters Played", numCharactersUnlocked);
            analyticsData.Add("Num Characters Prev Purchased", numCharactersPrevPurchased);
            analyticsData.Add("Localized Price", localizedPrice);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        public void BoughtWeaponPack(string storeSku, string localizedPrice, int packSize, int quantityPurchased, string episodeId, string levelId, int uniqueWeaponCount, int totalWeaponCount, int totalSecondsPlayed)
        {
            string eventID = "Bought Weapon Pack";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("storeSku", storeSku);
            analyticsData.Add("localizedPrice", localizedPrice);
            analyticsData.Add("packSize", packSize);
            analyticsData.Add("quantityPurchased", quantityPurchased);
            analyticsData.Add("uniqueWeaponCount", uniqueWeaponCount);
            analyticsData.Add("totalWeaponCount", totalWeaponCount);
            
            // These context fields are read from the current game state when the event is built,
            // through the helpers at the bottom of the class.
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// Sends only the pack ID and localized price, with no context fields.
        /// </summary>
        public void BoughtDLCPack(string packID, string localizedPrice)
        {
            string eventID = "Bought DLC Pack";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("Pack ID", packID);
            analyticsData.Add("Localized Price", localizedPrice);

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// Values are sent by their ToString name in the 'interaction' field, so renaming a member
        /// changes the value that gets recorded.
        /// </summary>
        public enum MenuInteractionType
        {
            MenuOpened,
            MenuClosed,
            BonusGame_Hit,
            BonusGame_Miss,
            CharacterSelect_MaskToggle,
            Cinematic_Skipped,
            DailyDeath_StreakRewareded,
            DailyDeath_StreakComplete,
            Hud_CameraToggle,
            Hud_Rewind,
            Hud_Restart,
            MotherHelp_SkipLevel,
            MotherHelp_GetHint,
            MotherHelp_GetSolution,
            MurderMarathon_Streak,
            RewardReveal_Equip,
            RewardReveal_Ok,
            RewardReveal_OkAll,
            WeaponSelect_WeaponEquipped,
            WeaponSelect_TradeItemAdded,
            WeaponSelect_TradeItemRemoved,
        }

        public void MenuInteraction(string menu, MenuInteractionType interaction)
        {
            // The short overload records an empty 'data' field, so the event always has the same
            // set of keys.
            MenuInteraction(menu, interaction, string.Empty);
        }
        
        public void MenuInteraction(string menu, MenuInteractionType interaction, string data)
        {
            string eventID = "Menu Interaction";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("menu", menu);
            analyticsData.Add("interaction", interaction.ToString());
            analyticsData.Add("data", data);
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());
            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// All four models are dereferenced, so none may be null; only their IDs are sent.
        /// </summary>
        public void WeaponSelect_TradeComplete(WeaponUIModel item1, WeaponUIModel item2, WeaponUIModel item3, WeaponUIModel receivedItem)
        {
            string eventID = "Trade Complete";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("item1", item1.ID);
            analyticsData.Add("item2", item2.ID);
            analyticsData.Add("item3", item3.ID);
            analyticsData.Add("recievedItem", receivedItem.ID);
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// The episodeId comes from the viewed model, not GetEpisodeID, so it names the episode
        /// being looked at. The other context fields still describe the level currently being
        /// played.
        /// </summary>
        public void EpisodeSelect_ViewedEpisode(EpisodeUIModel episode)
        {
            string eventID = "Viewed Episode";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("episodeId", episode.ID);
            analyticsData.Add("locked", episode.Locked);
            analyticsData.Add("requiresPurchase", episode.RequiresPurchase);
            analyticsData.Add("price", episode.Price);
            // Count() is the LINQ extension, so these members only need to be enumerable; the
            // value recorded is their number of entries.
            analyticsData.Add("levelsComplete", episode.LevelsComplete.Count());
            analyticsData.Add("levelsSkipped", episode.LevelsSkipped.Count());
            // A null selected level is recorded as the string 'Not set' instead of being left out.
            analyticsData.Add("selectedLevel", episode.SelectedLevel != null ? episode.SelectedLevel.ToString() : "Not set");
            analyticsData.Add("completedViewState", episode.CompleteViewState.ToString());
            analyticsData.Add("unlockViewState", episode.UnlockViewState.ToString());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// The character must be non-null; its unlock view state is sent as the enum name.
        /// </summary>
        public void CharacterSelect_ViewCharacter(CharacterUIModel character)
        {
            string eventID = "Viewed Character";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("characterID", character.ID);
            analyticsData.Add("isMaskOn", character.IsMaskOn);
            analyticsData.Add("characterBodyCount", character.BodyCount);
            analyticsData.Add("locked", character.Locked);
            analyticsData.Add("requiresPurchase", character.RequiresPurchase);
            analyticsData.Add("price", character.Price);
            analyticsData.Add("unlockViewState", character.UnlockViewState.ToString());
            
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());

            RecordAnalyticsEvent(eventID, analyticsData);
        }

        /// <summary>
        /// Both ad enums reach clients as their ToString names through AdInteraction, so renaming a
        /// member changes the recorded values.
        /// </summary>
        public enum AdType
        {
            PuzzleHelp,
            BonusGame,
            MurderMarathon,
            EndEpisode,
        }

        public enum AdInteractionType
        {
            Show,
            Finished,
            Skipped,
            Failed,
            NotReady,
        }

        public void AdInteraction(AdType adType, AdInteractionType adInteraction)
        {
            string eventID = "Ad Interaction";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("adType", adType.ToString());
            analyticsData.Add("adInteraction", adInteraction.ToString());
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());
            RecordAnalyticsEvent(eventID, analyticsData);
        }
        
        /// <summary>
        /// The language is read from LocalizationManager when this method runs, not passed in, so
        /// the event records whatever language is active at that moment.
        /// </summary>
        public void LanguageChanged(bool fromBoot)
        {
            string eventID = "Language Changed";
            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("language", LocalizationManager.Instance.GetLanguage());
            analyticsData.Add("boot", fromBoot);
            analyticsData.Add("episodeId", GetEpisodeID());
            analyticsData.Add("levelId", GetLevelID());
            analyticsData.Add("totalSecondsPlayed", GetTotalSecondsPlayed());
            analyticsData.Add("totalBodyCount", GetTotalBodyCount());
            analyticsData.Add("currentBloodLustLevel", GetCurrentBloodLustLevel());
            RecordAnalyticsEvent(eventID, analyticsData);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The same dictionary instance goes to every client in turn, so a client that changes it
        /// affects the clients after it. With an empty list, the event is simply discarded.
        /// </summary>
        protected void RecordAnalyticsEvent(string eventName, Dictionary<string, object> data)
        {
            foreach (AnalyticsClientBase client in _clients)
            {
                client.RecordAnalyticsEvent(eventName, data);
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Returns 'Not Set Yet' before any level is playing, and 'dailyDeath' for a playing level
        /// that has no episode.
        /// </summary>
        string GetEpisodeID()
        {
            if (GameStateBehaviour.Instance.UIGameModel.PlayingLevel == null)
            {
                return "Not Set Yet";
            }
            return GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Episode != null 
                ? GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Episode.ID 
                : "dailyDeath";
        }
        /// <summary>
        /// Uses the same 'Not Set Yet' fallback as GetEpisodeID; otherwise it returns the playing
        /// level's own ID.
        /// </summary>
        string GetLevelID()
        {
            if (GameStateBehaviour.Instance.UIGameModel.PlayingLevel == null)
            {
                return "Not Set Yet";
            }
            return GameStateBehaviour.Instance.UIGameModel.PlayingLevel.ID;
        }
        /// <summary>
        /// This getter and the two below read the game model on every call and throw a
        /// NullReferenceException if GameStateBehaviour.Instance or its UIGameModel is null.
        /// </summary>
        int GetTotalSecondsPlayed()
        {
            return GameStateBehaviour.Instance.UIGameModel.TotalSecondsPlayed;
        }
        int GetTotalBodyCount()
        {
            return GameStateBehaviour.Instance.UIGameModel.TotalBodyCount;
        }
        int GetCurrentBloodLustLevel()
        {
            return GameStateBehaviour.Instance.UIGameModel.CurrentBloodlustLevel;
        }
        #endregion
        #region Private Members
        /// <summary>
        /// Holds the registered clients in the order they were added; AddClient keeps duplicates
        /// out.
        /// </summary>
        private List<AnalyticsClientBase> _clients = new List<AnalyticsClientBase>();
        #endregion
    }
}
