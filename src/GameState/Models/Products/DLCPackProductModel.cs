using System.Collections.Generic;
using System.Linq;
using Config.Store;
using GameState.Interfaces;

namespace GameState.Models.Products
{
    /// <summary>
    /// A bundle of episodes and characters with weapon packs included. The pack is its own
    /// content: buying it buys each item in it, and the weapons of its packs are handed out too.
    /// </summary>
    public class DLCPackProductModel : NonConsumableProductModel, INonConsumable
    {
        public INonConsumable[] DLC { get; protected set; }
        public WeaponPackProductModel[] ConsumablesIncluded { get; protected set; }
        public bool RequiresPurchase { get { return true; } }
        public bool IsPurchased { get; protected set; }

        public override INonConsumable Content
        {
            get { return this; }
        }

        public void AfterPurchase(bool isRestoring = false)
        {
            IsPurchased = true;
        }

        void INonConsumable.RevokePurchase()
        {
            IsPurchased = false;
            foreach (var item in DLC)
            {
                item.RevokePurchase();
            }
        }

        /// <summary>
        /// Returns the items unlocked, episodes and characters, then one weapon array per pack.
        /// </summary>
        protected override object DoProductProvisioning(bool isRestoring = false)
        {
            AfterPurchase(isRestoring);
            var result = new List<object>();
            foreach (var item in DLC)
            {
                item.AfterPurchase(isRestoring);
                result.Add(item);
            }
            foreach (var pack in ConsumablesIncluded)
            {
                result.Add(pack.Provision(false));
            }
            return result.ToArray();
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            var packConfig = (DLCPackProductConfig)config;
            var game = Store.Game;
            DLC = (packConfig.Episodes ?? new List<Config.EpisodeConfig>()).Select(e => (INonConsumable)game.AllEpisodes.First(m => m.ID == e.InternalID))
                .Concat((packConfig.Characters ?? new List<Config.CharacterConfig>()).Select(c => (INonConsumable)game.AllCharacters.First(m => m.ID == c.InternalID)))
                .ToArray();
            ConsumablesIncluded = Store.ConsumableProducts.OfType<WeaponPackProductModel>()
                .Where(p => packConfig.WeaponPacks != null && packConfig.WeaponPacks.Any(w => w.InternalID == p.ID)).ToArray();
        }
    }
}
