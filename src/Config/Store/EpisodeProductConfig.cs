/*
 * Ties a store product's SKU and Steam ID to the episode it sells.
 */
using UnityEngine;

namespace Config.Store
{
	[CreateAssetMenu(fileName = "New Episode Product", menuName = "Game Config/Store/Episode Product Config", order = 2)]
	public class EpisodeProductConfig : ProductConfigBase
	{
		public EpisodeConfig Episode;
	}
}
