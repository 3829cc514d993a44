/*
 * Builds every child model from the GameConfig in dependency order, records that fresh state as a
 * PersistGameState, and then picks the starting episode, character and weapon. NewGame reapplies
 * that record and repicks those choices, while ApplyPersistedGameState lays a save over whatever
 * is current, matching child models by ID. The public methods that change choices or progress call
 * SetSaveFlag instead of saving, and TriggerSaveGame clears the flag and raises SaveGameTriggered
 * for whoever saves. Achievement calls go to an ISocial set through UseSocialLiasion and are
 * dropped while none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.CloudServices;
using GameState.Interfaces;
using GameState.Models;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// The whole game: every series, episode, level, character and weapon built from the
    /// GameConfig, the daily levels, the loot and the store, and the player's current choices.
    /// It is built once; a new game puts back the state it had when it was built, and a save is
    /// applied on top of it.
    /// </summary>
    public class GameModel : ModelBase
    {
        private readonly GameConfig _gameConfig;
        /// <summary>
        /// Captured in the constructor before SetNewGameChoices, so its current-choice IDs are null
        /// and the starting weapon may still be locked with quantity 0; NewGame relies on the
        /// fallbacks in FromPersistableObjectImplementation and on SetNewGameChoices to fill these
        /// back in.
        /// </summary>
        private readonly PersistGameState _newGameState;
        /// <summary>
        /// Null until UseSocialLiasion is called; every achievement method checks it and does
        /// nothing while it is null.
        /// </summary>
        private ISocial _socialLiaison;

        /// <summary>
        /// Raised by TriggerSaveGame; whoever saves the game listens to it.
        /// </summary>
        public event EventHandler SaveGameTriggered;

        public GameModel(GameConfig gameConfig, IPurchaser purchaser)
        {
            if (gameConfig == null)
            {
                throw new ArgumentNullException("Game config is null");
            }

            _gameConfig = gameConfig;
            ID = "Game";
            IsConfigured = true;
            Flags = new Dictionary<string, bool>();

            // Weapons come before characters and characters before series, since each looks up
            // the ones before it.
            AllWeapons = CreateChildModels<WeaponConfig, WeaponModel>(this, WeaponListConfig.AllWeapons);
            AllCharacters = CreateChildModels<CharacterConfig, CharacterModel>(this, gameConfig.Characters);
            AllSeries = CreateChildModels<SeriesConfig, SeriesModel>(this, gameConfig.Series);
            // Flattened in series order, then episode order, so the index order of AllEpisodes and
            // AllEpisodicLevels follows the config; daily levels are never in AllEpisodicLevels.
            AllEpisodes = AllSeries.SelectMany(s => s.Episodes).ToArray();
            AllEpisodicLevels = AllEpisodes.SelectMany(e => e.Levels).ToArray();
            // With no StartingWeapon this is the first weapon, or null when there are none; with
            // one set, First throws InvalidOperationException if no weapon's ID equals its
            // InternalID.
            UnarmedWeapon = gameConfig.StartingWeapon == null ? AllWeapons.FirstOrDefault() : AllWeapons.First(w => w.ID == gameConfig.StartingWeapon.InternalID);
            // CreateChild returns null for a missing config section, which is why Daily, Loot and
            // Store are null-checked wherever they are used.
            Daily = CreateChild<DailyConfig, DailyModel>(gameConfig.DailyConfig);
            Loot = CreateChild<LootConfig, LootModel>(gameConfig.LootConfig);
            Store = CreateChild<Config.Store.StoreConfig, StoreModel>(gameConfig.StoreConfig);

            // Taken before Store.Initialize and before any choices are set, so the record holds
            // only the config's initial progress.
            _newGameState = (PersistGameState)ToPersistableObject();
            SetNewGameChoices();

            if (Store != null && purchaser != null)
            {
                Store.Initialize(purchaser);
            }
        }

        public SeriesModel[] AllSeries { get; protected set; }
        public EpisodeModel[] AllEpisodes { get; protected set; }
        public LevelModel[] AllEpisodicLevels { get; protected set; }
        public CharacterModel[] AllCharacters { get; protected set; }
        public WeaponModel[] AllWeapons { get; protected set; }
        public WeaponModel UnarmedWeapon { get; protected set; }
        public DailyModel Daily { get; protected set; }
        public LootModel Loot { get; protected set; }
        public StoreModel Store { get; protected set; }

        public LevelModel PlayingLevel { get; protected set; }
        public EpisodeModel LastPlayedEpisode { get; protected set; }
        public CharacterModel CurrentCharacter { get; protected set; }
        public WeaponModel CurrentWeapon { get; protected set; }
        public Dictionary<string, bool> Flags { get; protected set; }
        public AppRatingChoice AppRatingChoice { get; protected set; }
        public int TotalMotherHelpClicks { get; protected set; }
        public bool IsSaveFlagged { get; protected set; }

        /// <summary>
        /// Needs at least one series with at least one episode: the constructor, NewGame and the
        /// fallbacks all index Episodes[0] of this series.
        /// </summary>
        public SeriesModel DefaultSeries
        {
            get { return AllSeries[0]; }
        }

        public WeaponListsConfig WeaponListConfig
        {
            get { return _gameConfig.WeaponList; }
        }

        public FinalKillConfig FinalKillConfig
        {
            get { return _gameConfig.FinalKillConfig; }
        }

        public GameConfig GameConfig
        {
            get { return _gameConfig; }
        }

        public int TotalBodyCount
        {
            // Recomputed on every read; three characters with body counts 10, 0 and 5 give 15.
            get { return AllCharacters.Sum(c => c.BodyCount); }
        }

        public int TotalSecondsPlayed
        {
            get
            {
                // Daily levels count toward play time even though they are not in
                // AllEpisodicLevels.
                var levels = Daily == null ? AllEpisodicLevels : AllEpisodicLevels.Concat(Daily.Levels);
                // A level never timed has null seconds and adds 0; levels at 120, null and 45 give
                // 165.
                return levels.Sum(l => l.TotalSecondsPlayed ?? 0);
            }
        }

        public void NewGame()
        {
            // Resets every child model the record names, clears Flags, the rating choice and help
            // clicks, and leaves IsSaveFlagged false; the social liaison and the store's purchaser
            // are kept.
            FromPersistableObjectImplementation(_newGameState);
            SetNewGameChoices();
        }

        public void ApplyPersistedGameState(PersistGameState savedState)
        {
            if (savedState == null)
            {
                throw new ArgumentNullException("Saved game state is null");
            }

            // Only models, Loot, Daily and Store that the save contains are overwritten; anything
            // it lacks keeps its current values.
            FromPersistableObjectImplementation(savedState);
        }

        /// <summary>
        /// Gives back what a reset must not take away: the unlocked weapons with their quantities,
        /// and the purchased episodes and characters.
        /// </summary>
        public void RestoreProgress(Dictionary<string, int> unlockedWeapons, string[] purchasedEpisodes, string[] purchasedCharacters)
        {
            foreach (var pair in unlockedWeapons)
            {
                // Weapon IDs the config no longer has are skipped.
                var weapon = FindWeapon(pair.Key);
                if (weapon == null)
                {
                    continue;
                }
                if (weapon.Locked)
                {
                    weapon.Unlock();
                }
                // Only raises Quantity, one IncrementQuantity call per step: quantity 1 with a
                // saved 3 takes two calls, while a current quantity at or above the saved value is
                // left as it is.
                while (weapon.Quantity < pair.Value)
                {
                    weapon.IncrementQuantity();
                }
            }

            // Matching is by exact ID in the purchased arrays; IDs matching no episode or
            // character are ignored.
            foreach (var episode in AllEpisodes.Where(e => purchasedEpisodes.Contains(e.ID)))
            {
                episode.AfterPurchase(true);
            }

            foreach (var character in AllCharacters.Where(c => purchasedCharacters.Contains(c.ID)))
            {
                character.AfterPurchase(true);
            }

            SetSaveFlag();
        }

        public void SetPlayingLevel(LevelModel level)
        {
            PlayingLevel = level;
            // A null level, or one with no episode such as a daily level, leaves LastPlayedEpisode
            // as it was.
            if (level != null && level.Episode != null)
            {
                LastPlayedEpisode = level.Episode;
            }
            SetSaveFlag();
        }

        public void SelectFirstEpisode()
        {
            LastPlayedEpisode = DefaultSeries.Episodes[0];
            // An unlocked current character is kept even if it is not the first episode's default.
            if (CurrentCharacter.Locked)
            {
                CurrentCharacter = LastPlayedEpisode.DefaultCharacter;
            }
            SetSaveFlag();
        }

        public void ChangeCurrentCharacter(CharacterModel newCurrent)
        {
            if (newCurrent == null)
            {
                throw new ArgumentNullException("Character to use is null");
            }
            // Unlike ChangeCurrentWeapon, a locked choice is refused here with a plain Exception.
            if (newCurrent.Locked)
            {
                throw new Exception("Cannot use locked character " + newCurrent.ID);
            }

            CurrentCharacter = newCurrent;
            // A killer that becomes the player's brings its own weapon.
            newCurrent.TryGiveDefaultWeapon();
            SetSaveFlag();
        }

        public void ChangeCurrentWeapon(WeaponModel newCurrent)
        {
            if (newCurrent == null)
            {
                throw new ArgumentNullException("Weapon to use is null");
            }

            // No lock check is made for weapons; Equip runs on whatever weapon is passed.
            CurrentWeapon = newCurrent;
            newCurrent.Equip();
            SetSaveFlag();
        }

        public void LevelStarted(LevelModel levelModel)
        {
            SetPlayingLevel(levelModel);
        }

        /// <summary>
        /// After the level's series is updated: a series whose price the total body count now
        /// meets unlocks.
        /// </summary>
        public void LevelEnded(bool levelWon, bool levelSkipped, LevelModel levelModel)
        {
            // Ignores its arguments and checks every locked series on each call, recomputing
            // TotalBodyCount per series: a series priced 50 stays locked at 48 and unlocks once a
            // win lifts the total to 51.
            foreach (var series in AllSeries.Where(s => s.Locked && TotalBodyCount >= s.Price))
            {
                series.Unlock();
            }

            SetSaveFlag();
        }

        public WeaponModel FindWeapon(string id)
        {
            return AllWeapons.FirstOrDefault(w => w.ID == id);
        }

        public LevelModel FindLevel(string levelID)
        {
            // Episodic levels are searched first, so an ID also used by a daily level resolves to
            // the episodic one.
            return AllEpisodicLevels.FirstOrDefault(l => l.ID == levelID) ?? (Daily == null ? null : Daily.FindLevel(levelID));
        }

        public int GetCountUniqueOwnedWeapons()
        {
            // Counts distinct weapons that are unlocked and held: quantities 2, 0 and 1 on
            // unlocked weapons give 2.
            return AllWeapons.Count(w => !w.Locked && w.Quantity > 0);
        }

        public int GetTotalAllWeaponQuantities()
        {
            // Sums every weapon's quantity, locked or not: 2, 0 and 1 give 3.
            return AllWeapons.Sum(w => w.Quantity);
        }

        public GameObject GetRandomLevelKillCinematic(WeaponModel weapon)
        {
            // Null when the weapon is null or has no animation prefabs.
            return PickRandom(weapon == null ? null : weapon.AnimationPrefabs);
        }

        /// <summary>
        /// From the episode being played; a daily level, which has none, uses the first episode's.
        /// </summary>
        public GameObject GetRandomBonusKillCinematic()
        {
            var episode = PlayingLevel != null && PlayingLevel.Episode != null ? PlayingLevel.Episode : DefaultSeries.Episodes[0];
            return episode.GetRandomBonusKillCinematic();
        }

        public GameObject GetRandomBonusKillCinematicForCurrentWeapon()
        {
            return GetRandomBonusKillCinematicForWeapon(CurrentWeapon);
        }

        /// <summary>
        /// A weapon without bonus kill animations of its own falls back to the episode's.
        /// </summary>
        public GameObject GetRandomBonusKillCinematicForWeapon(WeaponModel weapon)
        {
            // A null weapon, or one with no bonus kill animations, gives null here and so falls
            // back to the episode's cinematic.
            var prefab = PickRandom(weapon == null ? null : weapon.BonusKillAnimations.Select(b => b.Prefab).ToArray());
            return prefab != null ? prefab : GetRandomBonusKillCinematic();
        }

        public void IncrementMotherHelpClicks()
        {
            TotalMotherHelpClicks++;
            SetSaveFlag();
        }

        public void UpdateRatingChoice(AppRatingChoice choice)
        {
            AppRatingChoice = choice;
            SetSaveFlag();
        }

        public void UseSocialLiasion(ISocial socialLiaison, bool resetAchievements)
        {
            _socialLiaison = socialLiaison;
            // The reset goes to the liaison just stored, so it reaches the new one rather than any
            // previous one.
            if (resetAchievements)
            {
                ResetAchievements();
            }
        }

        public void ReportUniqueAchievement(AchievementType type, bool queueAchievement = false)
        {
            if (_socialLiaison != null)
            {
                _socialLiaison.ReportUniqueAchievement(type, queueAchievement);
            }
        }

        public void ReportAnyWonAchievements()
        {
            if (_socialLiaison != null)
            {
                _socialLiaison.ReportAnyWonAchievements();
            }
        }

        public void ResetAchievements()
        {
            if (_socialLiaison != null)
            {
                _socialLiaison.ResetAchievements();
            }
        }

        /// <summary>
        /// Only marks the state as changed; nothing is written until TriggerSaveGame is called.
        /// </summary>
        public void SetSaveFlag()
        {
            IsSaveFlagged = true;
        }

        public void TriggerSaveGame()
        {
            // Cleared before the handlers run, so a handler that calls SetSaveFlag leaves it set;
            // with no subscribers the flag is still cleared.
            IsSaveFlagged = false;
            if (SaveGameTriggered != null)
            {
                SaveGameTriggered(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IsSaveFlagged is not persisted, and daily levels go only inside Daily rather than
        /// Levels.
        /// </summary>
        public override PersistableObjectBase ToPersistableObject()
        {
            // FlagNames and FlagValues come from the same dictionary, whose Keys and Values
            // enumerate in matching order, so index i pairs a name with its value.
            return new PersistGameState
            {
                ID = ID,
                GameConfigVersion = _gameConfig.GameConfigVersion,
                Series = AllSeries.Select(s => (PersistSeries)s.ToPersistableObject()).ToArray(),
                Episodes = AllEpisodes.Select(e => (PersistEpisode)e.ToPersistableObject()).ToArray(),
                Levels = AllEpisodicLevels.Select(l => (PersistLevel)l.ToPersistableObject()).ToArray(),
                Characters = AllCharacters.Select(c => (PersistCharacter)c.ToPersistableObject()).ToArray(),
                Weapons = AllWeapons.Select(w => (PersistWeapon)w.ToPersistableObject()).ToArray(),
                Store = Store == null ? null : (PersistStore)Store.ToPersistableObject(),
                Loot = Loot == null ? null : (PersistLoot)Loot.ToPersistableObject(),
                Daily = Daily == null ? null : (PersistDaily)Daily.ToPersistableObject(),
                PlayingLevelID = PlayingLevel == null ? null : PlayingLevel.ID,
                LastPlayedEpisodeID = LastPlayedEpisode == null ? null : LastPlayedEpisode.ID,
                CurrentCharacterID = CurrentCharacter == null ? null : CurrentCharacter.ID,
                CurrentWeaponID = CurrentWeapon == null ? null : CurrentWeapon.ID,
                FlagNames = Flags.Keys.ToArray(),
                FlagValues = Flags.Values.ToArray(),
                AppRatingChoice = AppRatingChoice,
                TotalMotherHelpClicks = TotalMotherHelpClicks
            };
        }

        /// <summary>
        /// Episodes come before characters, whose lock follows their episode's. A saved ID that the
        /// config no longer has is logged and skipped.
        /// </summary>
        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            // Throws InvalidCastException for any object other than a PersistGameState.
            var state = (PersistGameState)persistableObject;

            // Weapons go first, before the models built after them in the constructor.
            Apply(AllWeapons, state.Weapons);
            Apply(AllSeries, state.Series);
            Apply(AllEpisodes, state.Episodes);
            Apply(AllEpisodicLevels, state.Levels);
            Apply(AllCharacters, state.Characters);
            if (Loot != null && state.Loot != null) Loot.FromPersistableObject(state.Loot);
            if (Daily != null && state.Daily != null) Daily.FromPersistableObject(state.Daily);
            if (Store != null && state.Store != null) Store.FromPersistableObject(state.Store);

            // The ID may name a daily level; an unknown ID leaves no level playing.
            PlayingLevel = state.PlayingLevelID == null ? null : FindLevel(state.PlayingLevelID);
            // Each fallback feeds the next: an unknown episode ID gives the default series' first
            // episode, an unknown character gives that episode's default, and an unknown weapon
            // gives UnarmedWeapon; the new-game record has null IDs, so all three fall back.
            LastPlayedEpisode = AllEpisodes.FirstOrDefault(e => e.ID == state.LastPlayedEpisodeID) ?? DefaultSeries.Episodes[0];
            CurrentCharacter = AllCharacters.FirstOrDefault(c => c.ID == state.CurrentCharacterID) ?? LastPlayedEpisode.DefaultCharacter;
            CurrentWeapon = FindWeapon(state.CurrentWeaponID) ?? UnarmedWeapon;

            Flags = new Dictionary<string, bool>();
            // FlagValues must be at least as long as FlagNames; a repeated name keeps the last
            // value read.
            for (var i = 0; state.FlagNames != null && i < state.FlagNames.Length; i++)
            {
                Flags[state.FlagNames[i]] = state.FlagValues[i];
            }
            AppRatingChoice = state.AppRatingChoice;
            TotalMotherHelpClicks = state.TotalMotherHelpClicks;
            // Freshly loaded state matches its source, so no save is pending.
            IsSaveFlagged = false;
        }

        private void SetNewGameChoices()
        {
            LastPlayedEpisode = DefaultSeries.Episodes[0];
            CurrentCharacter = LastPlayedEpisode.DefaultCharacter;
            if (UnarmedWeapon != null && UnarmedWeapon.Locked)
            {
                UnarmedWeapon.Unlock();
            }
            // The player owns the starting weapon: marathon rounds pick among owned weapons, and
            // the first tier is only complete with it.
            if (UnarmedWeapon != null && UnarmedWeapon.Quantity == 0)
            {
                UnarmedWeapon.IncrementQuantity();
            }
            CurrentWeapon = UnarmedWeapon;
            // A new game starts on the level-select side with nothing playing.
            PlayingLevel = null;
        }

        private TModel CreateChild<TConfig, TModel>(TConfig config)
            where TConfig : ConfigBase
            where TModel : ModelBase, new()
        {
            // Wraps the single config in a one-element array so the shared list builder can be
            // reused.
            return config == null ? null : CreateChildModels<TConfig, TModel>(this, new[] { config })[0];
        }

        private static void Apply<TModel>(IEnumerable<TModel> models, IEnumerable<PersistableObjectBase> saved) where TModel : ModelBase
        {
            // A null saved list restores nothing; saved entries are applied in order, so a
            // duplicated ID ends with the last one's values.
            foreach (var persisted in saved ?? new PersistableObjectBase[0])
            {
                var model = models.FirstOrDefault(m => m.ID == persisted.ID);
                if (model == null)
                {
                    Debug.Log("Saved ID no longer exists: " + persisted.ID);
                    continue;
                }
                model.FromPersistableObject(persisted);
            }
        }

        private static GameObject PickRandom(GameObject[] prefabs)
        {
            // Random.Range with ints excludes the maximum, so three prefabs give an index of 0, 1
            // or 2.
            return prefabs == null || prefabs.Length == 0 ? null : prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
        }
    }
}
