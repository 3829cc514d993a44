/*
 * Wraps a DLC pack product for the UI. It picks out the episode and character UI models whose IDs
 * appear in the pack's DLC list, and the first weapon pack UI model whose ID appears among the
 * pack's included consumables. Buying goes through the pack's store. The success output is split
 * by type into episodes, characters and flattened weapons for the caller.
 */
using System;
using System.Linq;
using Config;
using GameState.Models;
using GameState.Models.Products;

namespace GameState.UIModels
{
    public class DLCPackUIModel : ProductUIModel
    {
        private DLCPackProductModel _dlcPackProductModel;

        public DLCPackUIModel(DLCPackProductModel dlcPackProductModel, EpisodeUIModel[] episodeUIModels, CharacterUIModel[] characterUIModels, WeaponPackUIModel[] weaponPackUIModels) : base(dlcPackProductModel)
        {
            if(dlcPackProductModel == null)
            {
                throw new ArgumentNullException("DLC Pack Product Model is null");
            }

            _dlcPackProductModel = dlcPackProductModel;

            // Both the episode and the character filters match against the same DLC ID list; an ID
            // matches only models of the kind whose array contains it.
            var episodeIDs = dlcPackProductModel.DLC.Select(p => p.ID);
            this.Episodes = episodeUIModels.Where(uim => episodeIDs.Contains(uim.ID)).ToArray();

            var characterIDs = dlcPackProductModel.DLC.Select(p => p.ID);
            this.Characters = characterUIModels.Where(uim => characterIDs.Contains(uim.ID)).ToArray();

            var consumableIDs = dlcPackProductModel.ConsumablesIncluded.Select(p => p.ID).ToArray();

            // Null when the pack includes none of the given weapon packs.
            this.WeaponPack = weaponPackUIModels.FirstOrDefault(uim => consumableIDs.Contains(uim.ID));
        }

        public EpisodeUIModel[] Episodes { get; private set; }
        public CharacterUIModel[] Characters { get; private set; }
        public WeaponPackUIModel WeaponPack { get; private set; }

        public void Buy(Action<UnlockedDLC> successCallback, Action failureCallback)
        {
            if(successCallback == null)
            {
                throw new Exception("Buy DLC Pack success callback is null");
            }
            if(failureCallback == null)
            {
                throw new Exception("Buy DLC Pack failure callback is null");
            }

            Action<object> purchaseSuccessCallback = (object output) =>
            {
                // The store output must be an object array; anything else throws
                // InvalidCastException here. Entries are sorted by runtime type, and entries of
                // other types are ignored.
                var outputArray = (object[])output;
                var unlockedEpisodes = outputArray.OfType<EpisodeModel>().ToArray();
                var unlockedCharacters = outputArray.OfType<CharacterModel>().ToArray();
                // Weapons arrive as WeaponModel arrays, one per pack, and are flattened into one
                // array.
                var unlockedWeapons = outputArray.OfType<WeaponModel[]>().SelectMany(w => w).ToArray();

                var unlockedDLCArray = new UnlockedDLC(unlockedEpisodes, unlockedCharacters, unlockedWeapons);

                GameStateBehaviour.Instance.Analytics.BoughtDLCPack(this.ID, this.LocalizedPriceString);

                successCallback(unlockedDLCArray);
            };

            this._dlcPackProductModel.Store.PurchaseDLCPack(_dlcPackProductModel, purchaseSuccessCallback, failureCallback);
        }
    }
}
