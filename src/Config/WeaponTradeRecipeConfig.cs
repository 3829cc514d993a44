/*
 * Trades three named weapons for one prize weapon; LootConfig keeps the list of these recipes.
 */
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Weapon Trade Recipe", menuName = "Game Config/Weapon Trade Recipe Config", order = 10)]
    public class WeaponTradeRecipeConfig : ScriptableObject
    {
        public WeaponConfig Weapon1;
        public WeaponConfig Weapon2;
        public WeaponConfig Weapon3;

		[Space(10)] 
		public WeaponConfig Prize;
    }
}
