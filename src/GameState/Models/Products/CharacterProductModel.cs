/*
 * Sells one character: Configure looks up the game character whose ID equals the config's
 * character InternalID, and that model is the Content unlocked on purchase.
 */
using System.Linq;
using Config.Store;
using GameState.Interfaces;

namespace GameState.Models.Products
{
    public class CharacterProductModel : NonConsumableProductModel
    {
        private CharacterModel _character;

        public override INonConsumable Content
        {
            get { return _character; }
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            // First throws if no character has that ID.
            _character = Store.Game.AllCharacters.First(c => c.ID == ((CharacterProductConfig)config).Character.InternalID);
        }
    }
}
