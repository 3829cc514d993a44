/*
 * Sells one episode: Configure looks up the game episode whose ID equals the config's episode
 * InternalID, and that model is the Content unlocked on purchase.
 */
using System.Linq;
using Config.Store;
using GameState.Interfaces;

namespace GameState.Models.Products
{
    public class EpisodeProductModel : NonConsumableProductModel
    {
        private EpisodeModel _episode;

        public override INonConsumable Content
        {
            get { return _episode; }
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            // First throws if no episode has that ID.
            _episode = Store.Game.AllEpisodes.First(e => e.ID == ((EpisodeProductConfig)config).Episode.InternalID);
        }
    }
}
