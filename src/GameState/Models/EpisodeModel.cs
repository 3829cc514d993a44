/*
 * Models one episode of a series. It holds the episode's levels as child models, its lock and
 * purchase state, the currently selected level, and presentation data read from its config. An
 * episode unlocks through a purchase or when the game's total body count reaches its price, and
 * unlocking also opens the default character and the first level. Level start and end notices pass
 * through here, where the next level is unlocked and selected and the episode is marked completed,
 * before they are forwarded to the series. The viewed flags, the purchase flag and the selected
 * level ID are saved and restored.
 */
using System;
using System.Linq;
using Config;
using GameState.Interfaces;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    public class EpisodeModel : StructureModelBase, INonConsumable
    {
        private EpisodeConfig _episodeConfig;

        public EpisodeModel()
        {
        }

        public GameObject EpisodeSelectScreenPrefab
        {
            get { return _episodeConfig._EpisodeSelectScreenPrefab; }
        }

        public bool AllLevelsCompleted
        {
            // Checks each level's Completed flag, while AllLevelsPassed below checks progress
            // state and also accepts Skipped.
            get { return Levels.All(l => l.Completed); }
        }

        public bool AllLevelsPassed
        {
            get
            {
                return Levels.All(l => l.ProgressState == LevelProgressState.Won
                                    || l.ProgressState == LevelProgressState.Skipped);
            }
        }

        public SeriesModel Series
        {
            get { return (SeriesModel) Parent; }
        }

        public LevelModel[] Levels { get; protected set; }
        public string Subtitle_BabelID { get; protected set; }
        public CharacterModel DefaultCharacter { get; protected set; }

        public WeaponModel DefaultWeapon
        {
            get { return DefaultCharacter.DefaultWeapon; }
        }

        public bool IsHidden { get; protected set; }
        public bool RequiresPurchase { get; protected set; }
        public bool IsPurchased { get; protected set; }
        public VictimConfig[] RandomVictims { get; protected set; }
        public VictimConfig[] SpecialVictims { get; protected set; }
        public bool ViewedUnlock { get; protected set; }
        public bool ViewedCompleted { get; protected set; }
        public LevelModel SelectedLevel { get; protected set; }

        // Price & Artwork Status
        public Achievement CompletedAchievement
        {
            get { return _episodeConfig.CompletedAchievement;  }
        }

        public SmartCopType CopType
        {
            get { return _episodeConfig.CopType; }
        }

        public bool EarnedUnlocked
        { 
            get
            {
                // An episode that requires purchase can never be earned through play.
                if (RequiresPurchase)
                    return false;

                // For example, a price of 500 is met once the game's total body count reaches 500.
                return Series.Game.TotalBodyCount >= _episodeConfig.Price;
            }
        }

        public Sprite StoreArtLarge
        {
            get { return _episodeConfig.StoreArtLarge; }
        }

        public Sprite StoreArtSmall
        {
            get { return _episodeConfig.StoreArtSmall; }
        }

        public string Store_TitleLocID
        {
            get { return _episodeConfig.Store_TitleLocID; }
        }

        /// <summary>
        /// Returns null when the list for the gender is missing or empty; otherwise Random.Range,
        /// whose upper bound is exclusive, picks an index from 0 to Count minus 1.
        /// </summary>
        public string GetRandomFinalVictimText(Gender gender)
        {
            var textToChooseFrom = gender == Gender.Female ? _episodeConfig.FemaleFinalVictimText : _episodeConfig.MaleFinalVictimText;
            if (textToChooseFrom == null || textToChooseFrom.Count == 0)
                return null;
            int textIndex = UnityEngine.Random.Range(0, textToChooseFrom.Count);
            return textToChooseFrom[textIndex];
        }

        public GameObject GetRandomBonusKillCinematic()
        {
            // With no cinematics this returns null instead of indexing an empty list.
            if (_episodeConfig.DefaultBonusKillCinematics.Count == 0)
                return null;

            int cinematicIndex = UnityEngine.Random.Range(0, _episodeConfig.DefaultBonusKillCinematics.Count);
            return _episodeConfig.DefaultBonusKillCinematics[cinematicIndex];
        }

        public void AfterPurchase(bool isRestoring = false)
        {
            // The purchase flag is set before Unlock, which would otherwise return early for an
            // episode that requires purchase.
            IsPurchased = true;
            if (Locked)
                Unlock();
        }

		public void RevokePurchase()
		{
            IsPurchased = false;
            // The lock is recomputed from the rules. An episode that requires purchase locks
            // again, while an earned one stays open if the body count still meets the price.
            Locked = RequiresPurchase || !EarnedUnlocked;

			// The game's last-played episode moves to the first episode whenever it was this one,
			// locked or not.
			if( Series.Game.LastPlayedEpisode == this )
				Series.Game.SelectFirstEpisode();

            // The default character's purchase is revoked only when the episode ends up locked.
            if (Locked)
                DefaultCharacter.RevokePurchase();
        }

        /// <summary>
        /// Does nothing for an unpurchased episode that requires purchase, or for one whose price
        /// is not yet met.
        /// </summary>
        public override void Unlock()
        {
            if (RequiresPurchase && !IsPurchased)
                return;

            if (Series.Game.TotalBodyCount >= _episodeConfig.Price || IsPurchased)
            {
                base.Unlock();

                // Makes the default character usable as well: one that requires purchase is marked
                // bought, and any other is simply unlocked.
                if (DefaultCharacter.Locked)
                {
                    if (DefaultCharacter.RequiresPurchase)
                        DefaultCharacter.AfterPurchase();
                    else
                        DefaultCharacter.Unlock();                    
                }

                // The first level is selected only when this call unlocks it, so an existing
                // selection survives repeated unlocks.
                if (Levels[0].Locked)
                {
                    Levels[0].Unlock();
                    SelectedLevel = Levels[0];
                }
            }
        }

        public void UnlockViewed()
        {
            // Viewed flags can only be set on an unlocked episode, and each change requests a
            // save.
            if (Locked)
                throw new Exception("Cannot mark viewed unlock on a locked episode");

            ViewedUnlock = true;
            Series.Game.SetSaveFlag();
        }

        public void CompletedViewed()
        {
            if (Locked)
                throw new Exception("Cannot mark viewed completed on a locked episode");

            // The completed view can be marked only after Completed is set in LevelEnded.
            if (!Completed)
                throw new Exception("Cannot mark viewed completed on an incomplete episode");

            ViewedCompleted = true;
            Series.Game.SetSaveFlag();
        }

        public void SelectLevel(LevelModel level)
        {
            if (level == null)
                throw new ArgumentNullException("Level to set on episode model is n");

            // Levels from other episodes and locked levels are rejected, so a selection made here
            // belongs to this episode and is unlocked.
            if (level.Episode != this)
                throw new ArgumentException("The level provided belongs to a different episode");

            if (level.Locked)
                throw new ArgumentException("The level provided is locked");

            SelectedLevel = level;
        }

        public void LevelStarted(LevelModel levelModel)
        {
            if (levelModel.Episode != this)
                throw new Exception("Episode was notified of start of another episode's level");

            if (!Started)
            {
                Started = true;
                StartDate = DateTime.Now;
            }

            // The weapon switches only when the first level reports a play count of one, so later
            // plays keep the player's choice.
            if (levelModel.NumberInSet == 1 && levelModel.NumTimesPlayed == 1)
            {
                // Only on the first time the player starts this episode should
                // we change the current character to the default for this episode.
                Series.Game.ChangeCurrentWeapon(DefaultWeapon);
            }

            Series.LevelStarted(levelModel);
        }

        public void LevelEnded(bool levelWon, bool levelSkipped, LevelModel levelModel)
        {
            if (levelModel.Episode != this)
                throw new Exception("Episode was notified of completion of another episode's level");

            // A win or skip opens and selects the next level; after the last level, or for a level
            // with no index, the first level is selected instead.
            if (levelWon || levelSkipped)
            {
                // With 5 levels, finishing index 3 selects index 4, while finishing index 4 fails
                // this check and selects index 0.
                if (levelModel.IndexInSet.HasValue
                 && levelModel.IndexInSet + 1 < Levels.Length )
                {
                    int nextLevelInSet = levelModel.IndexInSet.Value + 1;
                    if (Levels[nextLevelInSet].Locked)
                        Levels[nextLevelInSet].Unlock();
                    
                    SelectLevel(Levels[nextLevelInSet]);
                }
                else
                    SelectLevel(Levels[0]);
            }

            // Completion is set once, when every level is completed, and its date is not
            // overwritten on later plays.
            if (!Completed && AllLevelsCompleted)
            {
                Completed = true;
                CompleteDate = DateTime.Now;
            }

            // The series is told only after this episode's selection and completion are updated.
            Series.LevelEnded(levelWon, levelSkipped, levelModel);
        }

        public LevelModel GetNextLevel(LevelModel level)
        {
            LevelModel nextLevel = null;

            // Returns null for the last level or for a level without an index, so callers must
            // handle null.
            if (level.IndexInSet.HasValue && level.IndexInSet + 1 < Levels.Length)
                nextLevel = Levels[level.IndexInSet.Value + 1];

            // if there is no next level, don't do anything because we don't want to take the player to the episode
            // select screen, or another area that could require some unlock logic.

            return nextLevel;
        }

        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            using (new ProfileScope())
            {
                base.Configure(config, parent, setIndex);
                _episodeConfig = (EpisodeConfig)config;

                // Level models are created from the config's level list in its order, which sets
                // the indices used for next-level logic.
                Levels = CreateChildModels<LevelConfig, LevelModel>(this, _episodeConfig.Levels);

                RandomVictims = _episodeConfig.RandomVictims.ToArray();

                //Need multiplayer maps to bypass the check on episodes without victims for some reason
                if (_episodeConfig.SpecialVictims != null)
                {
                    // SpecialVictims stays null when the config has none, so readers must allow
                    // for null.
                    SpecialVictims = _episodeConfig.SpecialVictims.ToArray();
                }

                Subtitle_BabelID = _episodeConfig.Subtitle_BabelID;

                // First throws if no character in the game has the configured default character's
                // ID.
                DefaultCharacter =
                    Series.Game.AllCharacters.First(
                        c => c.ID == _episodeConfig.DefaultCharacter.InternalID);

                IsHidden = _episodeConfig.IsHidden;
                RequiresPurchase = _episodeConfig.RequiresPurchase;
                IsPurchased = false;
                // Episodes configured as unlocked start with their unlock already marked as
                // viewed.
                ViewedUnlock = !config.Locked;
                ViewedCompleted = false;

                // A locked episode has no selected level until Unlock picks the first one.
                if (!Locked)
                    SelectedLevel = Levels[0];
            }
        }

        protected override PersistStructureBase ToPersistStructureObject()
        {
            var result = new PersistEpisode 
                         {
                             ViewedUnlock = ViewedUnlock,
                             ViewedCompleted = ViewedCompleted,
                             IsPurchased = IsPurchased
                         };

            result.CurrentLevelID = SelectedLevel != null ? SelectedLevel.ID : null;

            return result;
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            base.FromPersistableObjectImplementation(persistableObject);
            var persistEpisode = (PersistEpisode)persistableObject;
            ViewedUnlock = persistEpisode.ViewedUnlock;
            ViewedCompleted = persistEpisode.ViewedCompleted;
            IsPurchased = persistEpisode.IsPurchased;

            // The saved level ID must exist among this episode's levels, since First throws
            // otherwise; an empty ID keeps the selection made in Configure.
            if (!string.IsNullOrEmpty(persistEpisode.CurrentLevelID))
                SelectedLevel = Levels.First(l => l.ID == persistEpisode.CurrentLevelID);
        }
    }
}
