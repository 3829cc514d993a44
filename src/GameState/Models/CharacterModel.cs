/*
 * Runtime state of one character, built from a CharacterConfig under a GameModel parent: lock and
 * purchase flags, body count, mask state, viewed-unlock flag and default weapon. When an episode
 * names this character as its DefaultCharacter, that episode governs it. The character can't
 * unlock while that episode is locked, takes the episode's hidden flag and is forced unlocked on
 * load once the episode is unlocked. Purchase handling grants the default weapon only on the first
 * ever purchase, and state is saved to and restored from PersistCharacter.
 */
using System;
using System.Linq;
using Config;
using GameState.Interfaces;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    public class CharacterModel : ModelBase, INonConsumable
    {
        private CharacterConfig _characterConfig;
        private EpisodeModel _defaultForEpisode;
        private bool _isHidden;

        public CharacterModel()
            : base()
        {
        }

        public GameModel Game { get; private set; }
        public string Description_BabelID { get; protected set; }
        public bool RequiresPurchase { get; protected set; }
        public bool HasEverBeenPurchased { get; protected set; }
        public int BodyCount { get; protected set; }
        public bool IsMaskOn { get; protected set; }
        public WeaponModel DefaultWeapon { get; protected set; }
        /// <summary>
        /// Searched on first use and cached once found. A null result is not cached, so a character
        /// with no episode searches AllEpisodes on every access. Reads Game, so it is only usable
        /// after Configure.
        /// </summary>
        public EpisodeModel DefaultForEpisode
        {
            get
            {
                if (_defaultForEpisode == null)
                {
                    _defaultForEpisode = Game.AllEpisodes.FirstOrDefault(e => e.DefaultCharacter == this);
                }

                return _defaultForEpisode;
            }
        }
        
        public bool IsHidden
        {
            get
            {
                if(DefaultForEpisode!=null)
                {
                    return DefaultForEpisode.IsHidden;
                }

                return _isHidden;
            }
        }
        public CharacterBehaviour Prefab { get { return _characterConfig.Prefab; } }
        public AnimatorOverrideController AnimatorOverrideController { get { return _characterConfig.AnimatorOverrideController; } }
        public RuntimeAnimatorController InGameAnimatorController { get { return _characterConfig.InGameAnimatorController;} }
        

        public bool ViewedUnlock { get; protected set; }
        public bool IsPurchased { get; private set; }

        public Sprite StoreArtLarge { get { return _characterConfig.StoreArtLarge; } }
        public Sprite StoreArtSmall { get { return _characterConfig.StoreArtSmall; } }

        public string Store_TitleLocID { get { return _characterConfig.Store_TitleLocID; } }


        /// <summary>
        /// Refuses while the default episode is locked, or, for a character with no episode, while
        /// a required purchase is missing. An already unlocked character returns early, so
        /// base.Unlock runs only on a locked one.
        /// </summary>
        public override void Unlock()
        {
            if (DefaultForEpisode != null && DefaultForEpisode.Locked)
            {
                return;
            }

            if (DefaultForEpisode == null && RequiresPurchase && !IsPurchased)
            {
                return;
            }

            if (!Locked)
            {
                return;
            }

            base.Unlock();
        }

        /// <summary>
        /// Unlock may still refuse here, for example while the default episode is locked, yet
        /// IsPurchased stays set. The default weapon is granted at most once per character, because
        /// HasEverBeenPurchased is set afterwards and is persisted.
        /// </summary>
        public void AfterPurchase(bool isRestoring = false)
        {
            IsPurchased = true;

            if (Locked)
            {
                Unlock();
            }

            // handle all cases where default weapons may or may not be unlocked and the player characters may or may not have the weapon
            if (HasEverBeenPurchased == false)
            {
                if (DefaultWeapon.Locked) { DefaultWeapon.Unlock(); }
                if (DefaultWeapon.Quantity == 0) { DefaultWeapon.IncrementQuantity(); }
            }

            HasEverBeenPurchased = true;
        }

        /// <summary>
        /// Sets Locked directly, skipping Unlock's rules. HasEverBeenPurchased is kept, so a later
        /// purchase doesn't grant the weapon again.
        /// </summary>
        public void RevokePurchase()
        {
            IsPurchased = false;
            Locked = true;
        }

        /// <summary>
        /// Acts only on a locked default weapon: it unlocks it, adds one and equips it. An already
        /// unlocked default weapon leaves quantity and current weapon unchanged, even at quantity
        /// 0.
        /// </summary>
        public void TryGiveDefaultWeapon()
        {
            if (!DefaultWeapon.Locked)
            {
                return;
            }

            DefaultWeapon.Unlock();
            DefaultWeapon.IncrementQuantity();
            Game.ChangeCurrentWeapon(DefaultWeapon);
        }

        public void AddToBodyCount(int count)
        {
            if (count < 0)
            {
                throw new Exception("Cannot add negative body count");
            }

            BodyCount += count;
        }

        public void UnlockViewed()
        {
            if (Locked)
            {
                throw new Exception("Cannot mark viewed unlock on a locked character");
            }

            ViewedUnlock = true;
        }

        public void SetMasked(bool isMaskOn)
        {
            IsMaskOn = isMaskOn;
        }

        /// <summary>
        /// Must run before anything that reads Game. DefaultWeapon is looked up with First, which
        /// throws unless Game.AllWeapons already holds a weapon with the config's default weapon
        /// InternalID. Characters that start unlocked count as already viewed.
        /// </summary>
        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            using (new ProfileScope())
            {
                base.Configure(config, parent, setIndex);
                _characterConfig = (CharacterConfig)config;
                Game = (GameModel)Parent;
                Description_BabelID = _characterConfig.Description_BabelID;
                RequiresPurchase = _characterConfig.RequiresPurchase;
                ViewedUnlock = !config.Locked;
                IsMaskOn = true;
                _isHidden = _characterConfig.IsHidden;
                DefaultWeapon = Game.AllWeapons.First(w => w.ID == _characterConfig.DefaultWeapon.InternalID);
                BodyCount = 0;
            }
        }

        /// <summary>
        /// IsMaskOn is written to the IsMaskless field and read back from it unchanged, so the
        /// value round-trips.
        /// </summary>
        public override PersistableObjectBase ToPersistableObject()
        {
            return new PersistCharacter()
            {
                ID = ID,
                Locked = Locked,
                IsPurchased = IsPurchased,
                HasEverBeenPurchased = HasEverBeenPurchased,
                BodyCount = BodyCount,
                ViewedUnlock = ViewedUnlock,
                IsMaskless = IsMaskOn
            };
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            var cPersist = (PersistCharacter)persistableObject;
            Locked = cPersist.Locked;
            IsPurchased = cPersist.IsPurchased;
            HasEverBeenPurchased = cPersist.HasEverBeenPurchased;
            BodyCount = cPersist.BodyCount;
            ViewedUnlock = cPersist.ViewedUnlock;
            IsMaskOn = cPersist.IsMaskless;

            // Runs after the saved Locked value is applied, so an unlocked default episode
            // overrides a saved lock on its character.
            if (DefaultForEpisode != null && !DefaultForEpisode.Locked)
            {
                Locked = false;
            }
        }
    }
}
