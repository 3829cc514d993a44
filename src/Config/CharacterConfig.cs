/*
 * A playable killer as a designer asset: its store text and art, whether it is hidden or must be
 * bought, the weapon it starts with, its prefab, and the animator controllers for menus and play.
 */
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Character", menuName = "Game Config/Character Config", order = 2)]
    public class CharacterConfig : ConfigBase
    {
        public string Description_BabelID;
        public string Store_TitleLocID;
        public Sprite StoreArtLarge;
        public Sprite StoreArtSmall;
        public bool IsHidden;
        public bool RequiresPurchase;
        public WeaponConfig DefaultWeapon;
        public CharacterBehaviour Prefab;
        public AnimatorOverrideController AnimatorOverrideController;
        public RuntimeAnimatorController InGameAnimatorController;
    }
}
