/*
 * Ties a store product's SKU and Steam ID to the character it sells.
 */
using UnityEngine;

namespace Config.Store
{
	[CreateAssetMenu(fileName = "New Character Product", menuName = "Game Config/Store/Character Product Config", order = 3)]
	public class CharacterProductConfig : ProductConfigBase
	{
		public CharacterConfig Character;
	}
}
