/*
 * Presents one character to the UI by reading through to its CharacterModel, and looks up the
 * store product whose content ID matches the character. Besides display data, it works out three
 * states. The unlock price in kills comes from the default episode when there is one. Whether the
 * mask can be removed depends on that episode being completed, or otherwise on the purchase rules.
 * The unlock view state is locked, pending unlock or unlocked. Buy passes the purchase to the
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
    public class CharacterUIModel : UIModelBase, IViewableUnlock
    {
        private CharacterModel _characterModel;
        private NonConsumableProductModel _product;

        public CharacterUIModel(CharacterModel model): base(model)
        {
            _characterModel = model;
            // Null when no product's content ID matches this character; LocalizedPriceString then
            // returns an empty string.
            _product = _characterModel.Game.Store.NonConsumableProducts.FirstOrDefault(p => p.Content.ID == _characterModel.ID);
        }

        /// <summary>
        /// A character that is the default for an episode takes that episode's price instead of its
        /// own.
        /// </summary>
        public int KillsToUnlock
        {
            get
            {
                if(_characterModel.DefaultForEpisode != null)
                {
                    return _characterModel.DefaultForEpisode.Price;
                }
                return _characterModel.Price;
            }
        }

        public int BodyCount
        {
            get
            {
                return _characterModel.BodyCount;
            }
        }

        public string Description_BabelID
        {
            get
            {
                return _characterModel.Description_BabelID;
            }
        }

        public bool IsHidden
        {
            get
            {
                return _characterModel.IsHidden;
            }
        }

        public bool RequiresPurchase
        {
            get
            {
                return _characterModel.RequiresPurchase;
            }
        }

        public string LocalizedPriceString
        {
            get
            {
                // The store's metadata is read only after the store has initialized; before that,
                // an empty string is shown.
                if (_product == null || !_characterModel.Game.Store.IsInitialized)
                {
                    return string.Empty;
                }
                else
                {
                    return _product.Metadata.LocalizedPriceString;
                }
            }
        }

        /// <summary>
        /// The default episode takes precedence: its completion decides, and the purchase check
        /// below is not reached. Otherwise only a paid character that has not been bought is
        /// refused.
        /// </summary>
        public bool CanUnmask
        {
            get
            {
                if(this._characterModel.DefaultForEpisode != null)
                {
                    return _characterModel.DefaultForEpisode.Completed;
                }

                if(this._characterModel.RequiresPurchase && !this._characterModel.IsPurchased)
                {
                    return false;
                }
                return true;
            }
        }

        public CharacterBehaviour Prefab
        {
            get
            {
                return _characterModel.Prefab;
            }
        }

        public AnimatorOverrideController AnimatorOverrideController
        {
            get
            {
                return _characterModel.AnimatorOverrideController;
            }
        }

        public RuntimeAnimatorController InGameAnimatorController
        {
            get
            {
                return _characterModel.InGameAnimatorController;
            }
        }

        /// <summary>
        /// Locked comes first; an unlocked character whose unlock sequence has not been viewed
        /// reports PendingUnlock until UnlockSequenceViewed is called.
        /// </summary>
        public UnlockViewState UnlockViewState
        {
            get
            {
                if (this._characterModel.Locked)
                {
                    return UnlockViewState.Locked;
                }
                else if (this._characterModel.ViewedUnlock == false)
                {
                    return UnlockViewState.PendingUnlock;
                }

                return UnlockViewState.Unlocked;
            }
        }

        public bool IsMaskOn
        {
            get
            {
                return this._characterModel.IsMaskOn;
            }
        }

        public Sprite StoreArtLarge
        {
            get
            {
                return _characterModel.StoreArtLarge;
            }
        }

        public Sprite StoreArtSmall
        {
            get
            {
                return _characterModel.StoreArtSmall;
            }
        }

        public string Store_TitleLocID
        {
            get
            {
                return _characterModel.Store_TitleLocID;
            }
        }

        public void Buy(Action<CharacterUIModel> successCallback, Action failureCallback)
        {
            // Both callbacks are required up front, because the store calls one of them later and
            // a null would fail only then.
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
                this._characterModel.Game.TriggerSaveGame();

                GameStateBehaviour.Instance.Analytics.BoughtCharacter(
                    this.ID,
                    this._characterModel.Game.AllCharacters.Count(e => e.Locked == false) - 1,
                    this._characterModel.Game.AllCharacters.Count(e => e.IsPurchased) -1,
                    this.LocalizedPriceString
                    );

                successCallback(this);
            };

            this._characterModel.Game.Store.PurchaseCharacter(this._characterModel, purchaseSuccessCallback, failureCallback);
        }

        public void UnlockSequenceViewed()
        {
            this._characterModel.UnlockViewed();
        }

        public void SetMask(bool isMaskOn)
        {
            _characterModel.SetMasked(isMaskOn);
        }
    }
}
