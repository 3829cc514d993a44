/*
 * Presents one episode to the UI. It builds a LevelUIModel for each of the episode's levels and
 * resolves its default character and weapon to the series game's existing UI models. It tracks the
 * selected level and works out the unlock and completion view states from the EpisodeModel.
 * Selecting a level updates both the model and a cached UI model. The SelectedLevel getter
 * refreshes that cache when the model's selection has changed elsewhere. Buy goes through the
 * store and, on success, saves, reports analytics and calls back.
 */
using System.Linq;
using Config;
using GameState.Models;
using UnityEngine;
using System;
using GameState.Models.Products;

namespace GameState.UIModels
{
    public class EpisodeUIModel : StructureUIModelBase, IViewableComplete, IViewableUnlock
    {
        EpisodeModel _episodeModel;
        /// <summary>
        /// Cached UI model for the model's selected level; kept in sync by SelectLevel and the
        /// SelectedLevel getter.
        /// </summary>
        LevelUIModel _selectedLevel;
        NonConsumableProductModel _product;

        public SeriesUIModel Series { get; private set; }

        public EpisodeUIModel(SeriesUIModel series, EpisodeModel model) : base(model)
        {
            this.Series = series;

            _episodeModel = model;
            this.Levels = _episodeModel.Levels.Select(l => new LevelUIModel(this, l)).ToArray();
            // First throws InvalidOperationException if the game has no character or weapon UI
            // model with the default's ID, so the game's UI models must exist before episodes are
            // built.
            this.DefaultCharacter = Series.Game.Characters.First(c => c.ID == _episodeModel.DefaultCharacter.ID);
            this.DefaultWeapon = Series.Game.Weapons.First(w => w.ID == this._episodeModel.DefaultWeapon.ID);
            if (_episodeModel.SelectedLevel != null)
            {
                // Single throws unless exactly one level has the saved ID. With no saved
                // selection, the first level is cached, so an episode with no levels throws here.
                _selectedLevel = this.Levels.Single(l => l.ID == _episodeModel.SelectedLevel.ID);
            }
            else
            {
                _selectedLevel = this.Levels[0];
            }

            _product = _episodeModel.Series.Game.Store.NonConsumableProducts.FirstOrDefault(p => p.Content.ID == _episodeModel.ID);
        }

        public string Subtitle_BabelID
        {
            get
            {
                return _episodeModel.Subtitle_BabelID;
            }
        }

        public int EpisodeNumber
        {
            get
            {
                return _episodeModel.NumberInSet;
            }
        }

        public int KillsToUnlock
        {
            get
            {
                return _episodeModel.Price;
            }
        }

        public LevelUIModel[] Levels
        {
            get;
            private set;
        }

        public LevelUIModel[] LevelsComplete
        {
            get
            {
                return this.Levels.Where(l => l.Completed).ToArray();
            }
        }

        public LevelUIModel[] LevelsSkipped
        {
            get
            {
                return this.Levels.Where(l => l.Progress == LevelProgressState.Skipped).ToArray();
            }
        }

        public LevelUIModel SelectedLevel
        {
            get
            {
                // Reports null while the model has no selection, even though the constructor
                // cached the first level.
                if (_episodeModel.SelectedLevel == null) return null;

                // Another path may have changed the model's selection, so a mismatched cache is
                // replaced by the level with the model's current ID.
                if(_selectedLevel.ID != _episodeModel.SelectedLevel.ID)
                {
                    _selectedLevel = this.Levels.First(l => l.ID == _episodeModel.SelectedLevel.ID);
                }

                return _selectedLevel;
            }
        }

        public CharacterUIModel DefaultCharacter { get; private set; }

        public WeaponUIModel DefaultWeapon { get; private set; }

        public bool IsHidden
        {
            get
            {
                return _episodeModel.IsHidden;
            }
        }

        public bool RequiresPurchase
        {
            get
            {
                return _episodeModel.RequiresPurchase;
            }
        }

        public string LocalizedPriceString
        {
            get
            {
                // Empty until a matching product exists and the store has initialized.
                if (_product == null || !_episodeModel.Series.Game.Store.IsInitialized)
                {
                    return string.Empty;
                }
                else
                {
                    return _product.Metadata.LocalizedPriceString;
                }
            }
        }

        public UnlockViewState UnlockViewState
        {
            get
            {
                if (this._episodeModel.Locked)
                {
                    return UnlockViewState.Locked;
                }
                else if (this._episodeModel.ViewedUnlock == false)
                {
                    return UnlockViewState.PendingUnlock;
                }

                return UnlockViewState.Unlocked;
            }
        }

        /// <summary>
        /// Checked in order: a locked or unfinished episode is Incomplete, a finished one whose
        /// completion sequence has not been viewed is PendingCompleted, and only after
        /// CompleteSequenceViewed does it report Completed.
        /// </summary>
        public CompleteViewState CompleteViewState
        {
            get
            {
                if(this._episodeModel.Locked)
                {
                    return CompleteViewState.Incomplete;
                }
                if(this._episodeModel.Completed == false)
                {
                    return CompleteViewState.Incomplete;
                }
                if(this._episodeModel.ViewedCompleted == false)
                {
                    return CompleteViewState.PendingCompleted;
                }

                return CompleteViewState.Completed;
            }
        }

        public GameObject EpisodeSelectScreenPrefab
        {
            get
            {
                return _episodeModel.EpisodeSelectScreenPrefab;
            }
        }
        public Sprite StoreArtLarge
        {
            get
            {
                return _episodeModel.StoreArtLarge;
            }
        }

        public Sprite StoreArtSmall
        {
            get
            {
                return _episodeModel.StoreArtSmall;
            }
        }

        public string Store_TitleLocID
        {
            get
            {
                return _episodeModel.Store_TitleLocID;
            }
        }

        public string GetRandomFinalVictimText(Gender gender)
        {
            return this._episodeModel.GetRandomFinalVictimText(gender);
        }

        public void Buy(Action<EpisodeUIModel> successCallback, Action failureCallback)
        {
            if(successCallback == null)
            {
                throw new Exception("No success callback for purchase episode");
            }
            if (failureCallback == null)
            {
                throw new Exception("No failure callback for purchase episode");
            }

            Action<object> purchaseSuccessCallback = (object output) =>
            {
                // The game is saved before analytics and the caller's callback run.
                _episodeModel.Series.Game.TriggerSaveGame();
                GameStateBehaviour.Instance.Analytics.BoughtEpisode(
                    this._episodeModel.NumberInSet,
                    this._episodeModel.Series.Episodes.Count(e => e.Locked == false) -1,
                    this._episodeModel.Series.Episodes.Count(e => e.IsPurchased) -1,
                    this.LocalizedPriceString
                    );

                successCallback(this);
            };

            this._episodeModel.Series.Game.Store.PurchaseEpisode(this._episodeModel, purchaseSuccessCallback, failureCallback);
        }

        public void SelectLevel(LevelUIModel level)
        {
            if (level == null)
            {
                throw new ArgumentNullException("Level UI Model is null");
            }

            // The level is matched by ID among this episode's levels; a level from another episode
            // throws ArgumentException instead of changing the selection.
            var model = this._episodeModel.Levels.SingleOrDefault(l => l.ID == level.ID);
            if (model == null)
            {
                throw new ArgumentException("Could not find a level in this episode with the ID: " + level.ID);
            }

            _episodeModel.SelectLevel(model);
            // The caller's instance is cached as passed. The getter keeps it while its ID matches
            // the model's selection.
            _selectedLevel = level;
        }

        public void UnlockSequenceViewed()
        {
            this._episodeModel.UnlockViewed();
        }


        public void CompleteSequenceViewed()
        {
            this._episodeModel.CompletedViewed();
        }
    }
}
