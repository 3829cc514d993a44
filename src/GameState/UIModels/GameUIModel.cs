/*
 * Wraps a GameModel in UI-facing view models. The constructor builds the character, weapon,
 * series, episode, level, weapon-pack and DLC-pack UI models once, and later lookups map a
 * game-model object back to its UI model by matching ID. Most properties read straight through to
 * the game model's loot, daily and store sections. Methods such as UseWeapon, SetFlag,
 * FinishBonusKill and TradeWeapons turn a UI model back into its game model by ID and then call
 * into the game model. Ad and extra-currency decisions combine ad readiness, whether any product
 * was bought, and a per-instance flag that spaces out murder marathon ads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState.GameEvents;
using GameState.Loot;
using GameState.Loot.Trades;
using GameState.Models;
using GameState.Models.CurrentDate;
using GameState.Models.Products;
using UnityEngine;

namespace GameState.UIModels
{
    public class GameUIModel : UIModelBase
    {
        /// <summary>
        /// Game state that every property and method reads or changes. It is the same object handed
        /// to the base constructor.
        /// </summary>
        private readonly GameModel _gameModel;

        /// <summary>
        /// Every series' episodes flattened in series order. ShowLevelSelect treats element 0 as
        /// the first episode, so at least one episode with one level must exist there.
        /// </summary>
        private EpisodeUIModel[] _allEpisodes;

        /// <summary>
        /// Episode levels followed by daily levels. It is a List so the daily levels can be
        /// appended after the episode levels are collected.
        /// </summary>
        private List<LevelUIModel> _allLevels;

        /// <summary>
        /// Starts as the game model's current character. Setting it changes only this field;
        /// UseCharacter is what changes the game model.
        /// </summary>
        private CharacterUIModel _selectedCharacter;

        /// <summary>
        /// Instance-only state, rewritten on every ShowAdAfterMurderMarathon call and reset
        /// whenever a new GameUIModel is built.
        /// </summary>
        private bool _showedMurderMarathonAdLastTime;

        public enum SerializableFlag
        {
            HasSeen_RatingSelect,
            HasSeen_MotherMessage_WeaponSelect_AutoTrade,
            CameraMode_Overhead
        }

        /// <summary>
        /// The order of steps matters. Series must exist before DefaultSeries and _allEpisodes,
        /// Weapons before UnarmedWeapon, and WeaponPacks, Characters and _allEpisodes before
        /// DLCPacks, which receive them. CurrentCharacter is read last because it searches
        /// Characters. Each First() throws if the game model's default series, unarmed weapon or
        /// current character has no UI counterpart.
        /// </summary>
        public GameUIModel(GameModel model) : base(model)
        {
            _gameModel = model;

            // Hidden characters are left out, so FindCharacter returns null for them and
            // CurrentCharacter throws if the current character is hidden.
            Characters =
                (from c in _gameModel.AllCharacters
                    where !c.IsHidden
                    select new CharacterUIModel(c)).ToArray();

            Weapons =
                (from w in _gameModel.AllWeapons
                    select new WeaponUIModel(w)).ToArray();

            // Each SeriesUIModel receives this object before DefaultSeries, the episode and level
            // lists, the packs and the selected character are set.
            Series =
                (from s in model.AllSeries
                    select new SeriesUIModel(this, s)).ToArray();

            DefaultSeries = (from s in Series
                where s.ID == _gameModel.DefaultSeries.ID
                select s).First();

            UnarmedWeapon = (from w in Weapons
                where w.ID == _gameModel.UnarmedWeapon.ID
                select w).First();

            _allEpisodes = (from s in Series
                from e in s.Episodes
                select e).ToArray();

            _allLevels = (from e in _allEpisodes
                from l in e.Levels
                select l).ToList();

            // Daily levels get a null episode. BuyWeaponPack relies on that null to report
            // "dailyDeath" instead of an episode ID.
            var dailyLevels =
                from dl in _gameModel.Daily.Levels
                select new LevelUIModel(null, dl);

            _allLevels.AddRange(dailyLevels);

            WeaponPacks =
                (from p in _gameModel.Store.ConsumableProducts.OfType<WeaponPackProductModel>()
                    select new WeaponPackUIModel(p)).ToArray();

            DLCPacks =
                (from p in _gameModel.Store.NonConsumableProducts.OfType<DLCPackProductModel>()
                    select new DLCPackUIModel(p, _allEpisodes, Characters, WeaponPacks))
                .ToArray();

            _selectedCharacter = CurrentCharacter;
        }

        // ========== GAME STATE ========== //

        public SeriesUIModel[] Series { get; private set; }

        public SeriesUIModel DefaultSeries { get; private set; }

        /// <summary>
        /// Resolved by ID on every read, so it tracks the game model's playing level. It is null
        /// when no level is playing, and First() throws if the ID is not in _allLevels.
        /// </summary>
        public LevelUIModel PlayingLevel
        {
            get
            {
                return _gameModel.PlayingLevel == null
                    ? null
                    : (from l in _allLevels
                        where l.ID == _gameModel.PlayingLevel.ID
                        select l).First();
            }
        }

        /// <summary>
        /// Same pattern as PlayingLevel, searched among the episodes only.
        /// </summary>
        public EpisodeUIModel LastPlayedEpisode
        {
            get
            {
                return _gameModel.LastPlayedEpisode == null
                    ? null
                    : (from e in _allEpisodes
                        where e.ID == _gameModel.LastPlayedEpisode.ID
                        select e).First();
            }
        }

        // ========== CHARACTERS ========== //

        public CharacterUIModel[] Characters { get; private set; }

        public CharacterUIModel SelectedCharacter
        {
            get { return _selectedCharacter; }
            set { _selectedCharacter = value; }
        }

        /// <summary>
        /// Recomputed on every read from the game model, unlike SelectedCharacter, which is a
        /// stored UI choice.
        /// </summary>
        public CharacterUIModel CurrentCharacter
        {
            get
            {
                return (from c in Characters
                    where c.ID == _gameModel.CurrentCharacter.ID
                    select c).First();
            }
        }

        // ========== WEAPONS ========== //

        public WeaponUIModel[] Weapons { get; private set; }

        /// <summary>
        /// Every weapon has a UI model, so this only fails if Weapons was built from a different
        /// weapon list.
        /// </summary>
        public WeaponUIModel CurrentWeapon
        {
            get
            {
                return (from w in Weapons
                    where w.ID == _gameModel.CurrentWeapon.ID
                    select w).First();
            }
        }

        public WeaponUIModel UnarmedWeapon { get; private set; }

        public WeaponPackUIModel[] WeaponPacks { get; private set; }

        public DLCPackUIModel[] DLCPacks { get; private set; }

        /// <summary>
        /// The checks run in order and the first success wins. Development mode shows the screen,
        /// as does any purchased episode. Otherwise the screen shows only once the first level of
        /// the first episode is completed.
        /// </summary>
        public bool ShowLevelSelect
        {
            get
            {
                if (GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.IsDevelopmentMode)
                {
                    return true;
                }

                if (_gameModel.AllEpisodes.Any(e => e.IsPurchased))
                {
                    return true;
                }

                return _allEpisodes[0].Levels[0].Completed;
            }
        }

        /// <summary>
        /// All three must hold: a verified internet connection, plus a store that is both
        /// configured and initialized.
        /// </summary>
        public bool InAppPurchasingAvailable
        {
            get
            {
                var inetVerified = InternetReachabilityVerifier.Instance.status ==
                                   InternetReachabilityVerifier.Status.NetVerified;
                return inetVerified && _gameModel.Store.IsConfigured && _gameModel.Store.IsInitialized;
            }
        }

        public int TotalBodyCount
        {
            get
            {
                return _gameModel.TotalBodyCount;
            }
        }

        // ========== LOOT ========== //

        public bool IsLootDropPending
        {
            get { return _gameModel.Loot.IsLootDropPending; }
        }

        /// <summary>
        /// Gives Currency as a fraction of LootUnlockAmount. For example, 30 out of 120 gives
        /// (1/120)*30 = 0.25. The division is done in float, so a zero unlock amount gives
        /// infinity, or NaN when currency is also zero.
        /// </summary>
        public float NormalizedBloodlustFillAmount
        {
            get
            {
                return (1.0f / _gameModel.Loot.LootUnlockAmount) * _gameModel.Loot.Currency;
            }
        }

        /// <summary>
        /// Adds one to the number of drops so far, so a player with no drops yet is at level 1.
        /// </summary>
        public int CurrentBloodlustLevel
        {
            get
            {
                return _gameModel.Loot.LootDropCount + 1;
            }
        }

        // ========== DAILIES ========== //

        public bool IsDailyDeathLevelAvailable
        {
            get { return _gameModel.Daily.IsLevelAvailable; }
        }

        public int StreakLength
        {
            get
            {
                return _gameModel.Daily.StreakLength;
            }
        }

        public int CurrentStreak
        {
            get
            {
                return _gameModel.Daily.StreakCounter;
            }
        }

        public bool IsStreakFull
        {
            get
            {
                return _gameModel.Daily.IsStreakFull;
            }
        }

        public int MurderMarathonTimesPlayed
        {
            get { return _gameModel.Loot.GrindTimesPlayed;  }
        }

        public int MurderMarathonTotalKills
        {
            get { return _gameModel.Loot.GrindTotalKills;  }
        }

        public int MurderMarathonHighestKillCount
        {
            get { return _gameModel.Loot.GrindHighScore;  }
        }

        public float MurderMarathonDifficultyModifier
        {
            get
            {
                return _gameModel.Loot.GrindDifficultyModifier;
            }
        }

        public float MurderMarathonOneEashHitChance
        {
            get
            {
                return _gameModel.Loot.GrindOneEasyHitChance;
            }
        }

        public float MurderMarathonOneEashMinRoundsBeforeActive
        {
            get
            {
                return _gameModel.Loot.GrindOneEasyHitMinRoundsBeforeActive;
            }
        }

        public int TotalSecondsPlayed
        {
            get
            {
                return _gameModel.TotalSecondsPlayed;
            }
        }

        /// <summary>
        /// Uses All, which returns true when the consumable product list is empty.
        /// </summary>
        public bool CanPurchaseWeaponPacks
        {
            get
            {
                return _gameModel.Store.ConsumableProducts
                    .All(p => p.ReadyToSell);
            }
        }

        // ========== MISC ========== //

        public int TotalMotherHelpClicks
        {
            get
            {
                return _gameModel.TotalMotherHelpClicks;
            }
        }

        /// <summary>
        /// Saves only when something has flagged the model, for example SetFlag; otherwise it does
        /// nothing.
        /// </summary>
        public void TrySaveGame()
        {
            if (!_gameModel.IsSaveFlagged)
            {
                return;
            }

            _gameModel.TriggerSaveGame();
        }

        /// <summary>
        /// Converts the UI weapon back to its game weapon by ID, because the game model picks
        /// cinematics per WeaponModel.
        /// </summary>
        public GameObject GetRandomLevelKillCinematic()
        {
            return _gameModel.GetRandomLevelKillCinematic(_gameModel.FindWeapon(CurrentWeapon.ID));
        }

        public GameObject GetRandomBonusKillCinematic()
        {
            return _gameModel.GetRandomBonusKillCinematic();
        }

        public GameObject GetRandomBonusKillCinematicForCurrentWeapon()
        {
            return _gameModel.GetRandomBonusKillCinematicForCurrentWeapon();
        }

        public GameObject GetRandomBonusKillCinematicForWeapon(WeaponUIModel weapon)
        {
            return _gameModel.GetRandomBonusKillCinematicForWeapon(_gameModel.FindWeapon(weapon.ID));
        }

        /// <summary>
        /// Returns null for a flag that was never set, which callers can tell apart from an
        /// explicit false.
        /// </summary>
        public bool? GetFlag(string flagName)
        {
            if (!_gameModel.Flags.ContainsKey(flagName))
            {
                return null;
            }

            return _gameModel.Flags[flagName];
        }

        /// <summary>
        /// Overwrites any earlier value and only marks the model for saving; the write to storage
        /// happens on a later TrySaveGame.
        /// </summary>
        public void SetFlag(string name, bool value)
        {
            _gameModel.Flags[name] = value;
            _gameModel.SetSaveFlag();
        }

        /// <summary>
        /// SingleOrDefault returns null when the ID is unknown and throws if two levels share the
        /// ID. FindEpisode, FindCharacter and FindWeapon follow the same rule.
        /// </summary>
        public LevelUIModel FindLevel(string levelID)
        {
            return (from l in _allLevels
                where l.ID == levelID
                select l).SingleOrDefault();
        }

        public EpisodeUIModel FindEpisode(string episodeID)
        {
            return (from e in _allEpisodes
                where e.ID == episodeID
                select e).SingleOrDefault();
        }

        public CharacterUIModel FindCharacter(string characterID)
        {
            return (from c in Characters
                where c.ID == characterID
                select c).SingleOrDefault();
        }

        public WeaponUIModel FindWeapon(string weaponID)
        {
            return (from w in Weapons
                where w.ID == weaponID
                select w).SingleOrDefault();
        }

        /// <summary>
        /// Returns the first episode in series order whose default character matches by ID, or null
        /// if there is none.
        /// </summary>
        public EpisodeUIModel GetDefaultEpisodeForCharacter(CharacterUIModel character)
        {
            return (from e in _allEpisodes
                where e.DefaultCharacter.ID == character.ID
                select e).FirstOrDefault();
        }

        /// <summary>
        /// Throws if the pack is null. The store's untyped success output is turned into UI
        /// weapons, reported to analytics, and only then handed to successCallback. failureCallback
        /// goes to the store unchanged.
        /// </summary>
        public void BuyWeaponPack(WeaponPackUIModel weaponPack, Action<WeaponUIModel[]> successCallback,
            Action failureCallback)
        {
            if (weaponPack == null) throw new ArgumentNullException("Weapon Pack UI model is null");

            // Uses the non-generic version because Action<AGenericClass>
            // doesn't get resolved to Action<object> to fit the method signature.
            Action<object> convertWeaponItemsAndSuccessCallback = output =>
            {
                // The cast throws InvalidCastException if the store's output is not a sequence of
                // WeaponModel. Any ID missing from Weapons becomes a null entry through
                // FindWeapon.
                var weaponItems = (IEnumerable<WeaponModel>)output;
                var weapons = (from w in weaponItems
                    select FindWeapon(w.ID)).ToArray();

                // Reads PlayingLevel and its Episode. A daily level has no episode, so it is
                // reported as "dailyDeath".
                GameStateBehaviour.Instance.Analytics.BoughtWeaponPack(weaponPack.StoreSKU, 
                    weaponPack.LocalizedPriceString,
                    weaponPack.PackSize,
                    weaponPack.QuantityPurchased,
                    _gameModel.PlayingLevel.Episode != null ? _gameModel.PlayingLevel.Episode.ID : "dailyDeath",
                    _gameModel.PlayingLevel.ID,
                    _gameModel.GetCountUniqueOwnedWeapons(),
                    _gameModel.GetTotalAllWeaponQuantities(),
                    _gameModel.TotalSecondsPlayed);

                successCallback(weapons);
            };

            _gameModel.Store.PurchaseWeapons(weaponPack.StoreSKU, convertWeaponItemsAndSuccessCallback,
                failureCallback);
        }

        /// <summary>
        /// Throws if callback is null. When no GameStateBehaviour instance exists, nothing runs and
        /// neither callback is called. Otherwise the store restore runs with a 10-second timeout.
        /// </summary>
        public void RestorePurchases(Action<bool> callback, Action timeoutCallback)
        {
            if (callback == null) throw new Exception("Restore purchases callback is null");

            if (GameStateBehaviour.Instance != null)
            {
                GameStateBehaviour.Instance.RunCallbackMethodWithTimeout(_gameModel.Store.RestorePurchases, callback,
                    timeoutCallback, 10f);
            }
        }

        public bool IsAnyProductPurchased()
        {
            return _gameModel.Store.IsAnyProductPurchased();
        }

        // ========== DAILIES ========== //

        public LevelUIModel GetDailyDeathLevel()
        {
            // Throws when no daily level is available. Single() also throws unless exactly one
            // entry in _allLevels has the current daily level's ID.
            if (!IsDailyDeathLevelAvailable)
            {
                throw new Exception("There is no daily death level available");
            }

            DailyLevelModel dailyLevel = _gameModel.Daily.FindCurrentDailyLevel();
            return (from l in _allLevels
                where l.ID == dailyLevel.ID
                select l).Single();
        }

        /// <summary>
        /// The checks run in order. There is no ad when the placement is not ready or any product
        /// is bought. During a murder marathon the random, never-twice-in-a-row check decides.
        /// Otherwise the loot model decides, based on the last level played.
        /// </summary>
        public bool ShouldOfferAdNow(bool playingMurderMarathon = false)
        {
            var isReady = AdManager.Instance.IsReady(AdManager.Placement.BonusGame);

            if (!isReady)
            {
                return false;
            }

            if (_gameModel.Store.IsAnyProductPurchased())
            {
                return false;
            }

            if (playingMurderMarathon)
            {
                return ShowAdAfterMurderMarathon();
            }

            return CheckIfExtraCurrencyAvailable();
        }

        /// <summary>
        /// Outside a murder marathon this is the reverse of ShouldOfferAdNow: it needs a purchase
        /// where the ad path needs none. With the same loot answer, buyers get the extra currency
        /// directly and non-buyers get the ad offer.
        /// </summary>
        public bool ShouldGiveExtraCurrencyNow(int hitStreak, bool isPlayingMurderMarathon)
        {
            if (isPlayingMurderMarathon)
            {
                // For example, a streak of 4 returns false at once, while 5 goes on to the random
                // check, which also updates the last-ad flag.
                if (hitStreak < 5)
                {
                    return false;
                }

                return ShowAdAfterMurderMarathon();
            }

            if (!_gameModel.Store.IsAnyProductPurchased())
            {
                return false;
            }

            return CheckIfExtraCurrencyAvailable();
        }

        /// <summary>
        /// Calling FinishStreak changes daily state, so each call ends the streak. The foreach
        /// casts every loot item to WeaponModel and throws if one is something else. First() throws
        /// if a weapon has no UI model.
        /// </summary>
        public List<WeaponUIModel> GetStreakLoot()
        {
            IEnumerable<ILootItem> weaponModels = _gameModel.Daily.FinishStreak();
            var uiWeapons = new List<WeaponUIModel>();

            foreach (WeaponModel weapon in weaponModels)
            {
                WeaponUIModel uiWeapon = (from w in Weapons
                    where w.ID == weapon.ID
                    select w).First();
                uiWeapons.Add(uiWeapon);
            }

            return uiWeapons;
        }

        /// <summary>
        /// Captures currency and bloodlust level before adding, so the returned model describes the
        /// fill from its starting point.
        /// </summary>
        public BloodlustFillUIModel FinishBonusKill(bool won)
        {
            int prevCurrency = _gameModel.Loot.Currency;
            var replayCountModifier = 1;
            if (GameStateBehaviour.Instance != null)
            {
                // The replay modifier is the last level's win count minus one. For example, 3 wins
                // passes 2. With no GameStateBehaviour instance the count stays 1, so 0 is passed.
                LevelModel level = _gameModel.FindLevel(GameStateBehaviour.Instance.LevelRunner.LastLevelID);
                replayCountModifier = level.NumTimesWon;
            }

            int amountToAdd = won
                ? _gameModel.Loot.WinAmount
                : _gameModel.Loot.LoseAmount;

            int bloodlustLevel = CurrentBloodlustLevel;

            int amountAdded = _gameModel.Loot.AddCurrency(amountToAdd, replayCountModifier - 1,
                _gameModel.Loot.ReplayLevelModifier, true);

            return new BloodlustFillUIModel(_gameModel.Loot.LootUnlockAmount, prevCurrency, amountAdded, bloodlustLevel);
        }

        /// <summary>
        /// Same before-and-after capture as FinishBonusKill, using the watch-ad amount and no
        /// replay modifier.
        /// </summary>
        public BloodlustFillUIModel WatchedAd()
        {
            int amountToAdd = _gameModel.Loot.WatchAdAmount;

            int level = CurrentBloodlustLevel;
            int prevCurrency = _gameModel.Loot.Currency;
            int amountAdded = _gameModel.Loot.AddCurrency(amountToAdd);

            return new BloodlustFillUIModel(_gameModel.Loot.LootUnlockAmount, prevCurrency, amountAdded, level);
        }

        /// <summary>
        /// Level and currency are read before PlayedGrind so the fill model starts from the old
        /// state. Analytics is sent only when a GameStateBehaviour instance exists. Achievements
        /// are checked after the currency has changed.
        /// </summary>
        public BloodlustFillUIModel PlayedMurderMarathon(int numTimesWon)
        {
            var bloodLustLevel = CurrentBloodlustLevel;
            var prevAmount = _gameModel.Loot.Currency;
            var amountAdded = _gameModel.Loot.PlayedGrind(numTimesWon);
            var model = new BloodlustFillUIModel(_gameModel.Loot.LootUnlockAmount, prevAmount, amountAdded,
                bloodLustLevel);

            if (GameStateBehaviour.Instance != null)
            {
                GameStateBehaviour.Instance.Analytics.PlayedMurderMarathon(numTimesWon, amountAdded);
            }

            _gameModel.ReportAnyWonAchievements();

            return model;
        }

        public void UpdateCurrentDate()
        {
            // In mock mode the date is rebuilt from the daily's current year, month and day, so
            // the mock date stays where it is until changed elsewhere.
            IDate date = GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.IsUsingMockDate
                ? (IDate)new MockDate(_gameModel.Daily.Date.Year, _gameModel.Daily.Date.Month, _gameModel.Daily.Date.Day)
                : new DailyDate();

            _gameModel.Daily.UseDate(date);
        }

        /// <summary>
        /// Throws on null. The search covers all characters, including hidden ones, and First()
        /// throws when the ID is unknown.
        /// </summary>
        public void UseCharacter(CharacterUIModel character)
        {
            if (character == null) throw new Exception("Character is null");

            CharacterModel newCurrent =
                (from w in _gameModel.AllCharacters
                    where w.ID == character.ID
                    select w).First();

            _gameModel.ChangeCurrentCharacter(newCurrent);
        }

        public void UseWeapon(WeaponUIModel weapon)
        {
            if (weapon == null) throw new Exception("Weapon is null");

            WeaponModel newCurrent =
                (from w in _gameModel.AllWeapons
                    where w.ID == weapon.ID
                    select w).First();

            _gameModel.ChangeCurrentWeapon(newCurrent);
        }

        /// <summary>
        /// Returns null, not an empty list, when no drop is pending. Cast is lazy, so a non-weapon
        /// item throws only when ConvertWeaponsToUIWeapons enumerates it.
        /// </summary>
        public List<WeaponUIModel> GetWeaponLootDrop()
        {
            if (!IsLootDropPending)
            {
                return null;
            }

            IEnumerable<WeaponModel> lootItems =
                _gameModel.Loot.GetNextPendingLootDropItems().Cast<WeaponModel>();

            return ConvertWeaponsToUIWeapons(lootItems);
        }

        /// <summary>
        /// Returns null when nothing is queued, and also when the queued items are not weapon
        /// models, which is logged with their actual type.
        /// </summary>
        public List<WeaponUIModel> GetQueuedWeaponPackPurchase()
        {
            object lootItems = _gameModel.Store.GetQueuedConsumablePurchaseItems();
            if (lootItems == null)
            {
                return null;
            }

            var weapons = lootItems as IEnumerable<WeaponModel>;
            if (weapons == null)
            {
                Debug.Log("Expected an enumeration of weapon models, actual object is: " + lootItems.GetType());
                return null;
            }

            return ConvertWeaponsToUIWeapons(weapons);
        }

        /// <summary>
        /// Throws if any argument is null.
        /// </summary>
        public WeaponUIModel TradeWeapons(WeaponUIModel weapon1, WeaponUIModel weapon2, WeaponUIModel weapon3)
        {
            if (weapon1 == null || weapon2 == null || weapon3 == null)
            {
                throw new ArgumentNullException("One of the weapons to trade is null");
            }

            // Join yields one game weapon per matching UI weapon, ordered by AllWeapons. Passing
            // the same weapon twice therefore sends that model twice to the trade.
            var tradingWeapons = _gameModel.AllWeapons.Join(new[] {weapon1, weapon2, weapon3},
                weaponModels => weaponModels.ID,
                uiWeapons => uiWeapons.ID,
                (weaponModels, uiWeapons) => weaponModels);

            var trade = new WeaponLootTrade(_gameModel);
            // The trade result is cast to WeaponModel and then mapped to its UI model. First()
            // throws if no UI model matches.
            var shinyNewWeapon = (WeaponModel)trade.DoTrade(tradingWeapons.Cast<ILootItem>());

            return (from w in Weapons
                where w.ID == shinyNewWeapon.ID
                select w).First();
        }

        // ========== Private Methods ========= //

        private List<WeaponUIModel> ConvertWeaponsToUIWeapons(IEnumerable<WeaponModel> weapons)
        {
            // Keeps the input order. Single() throws if a weapon has no UI model or its ID appears
            // twice in Weapons.
            var uiWeapons = new List<WeaponUIModel>();
            foreach (WeaponModel weapon in weapons)
            {
                WeaponUIModel weaponUIModel = (from w in Weapons
                    where w.ID == weapon.ID
                    select w).Single();
                uiWeapons.Add(weaponUIModel);
            }

            return uiWeapons;
        }

        private bool CheckIfExtraCurrencyAvailable()
        {
            // Stays null when no GameStateBehaviour instance exists, and the loot model receives
            // that null as the previous level.
            string prevLevelID = null;
            if (GameStateBehaviour.Instance != null)
            {
                prevLevelID = GameStateBehaviour.Instance.LevelRunner.LastLevelID;
            }

            return _gameModel.Loot.ShouldOfferExtraCurrency(prevLevelID);
        }

        public void MotherHelpClicked()
        {
            _gameModel.IncrementMotherHelpClicks();
        }

        /// <summary>
        /// Never shows the ad twice in a row. Range(0,100) gives 0 to 99 and the check is &lt;, so
        /// a chance of 10 matches 10 values, i.e. 10%.
        /// </summary>
        private bool ShowAdAfterMurderMarathon()
        {
            bool showAd = false;
            if (!_showedMurderMarathonAdLastTime)
            {
                var randomValue = UnityEngine.Random.Range(0, 100);
                if (randomValue < _gameModel.Loot.PercentChanceGrindAd)
                {
                    showAd = true;
                }
            }

            // The flag records only whether this call chose an ad. For example, with a chance of
            // 10 and a roll of 7 the call returns true; the next call skips the roll, returns
            // false, and clears the flag.
            _showedMurderMarathonAdLastTime = showAd;
            return showAd;
        }
    }
}
