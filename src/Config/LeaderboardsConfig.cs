using System;
using System.Collections.Generic;
using UnityEngine;

namespace Config {
	[Serializable]
	public class Leaderboard
	{
		public LeaderboardType Type;
		public string AppStoreID;
		public string GooglePlayID;

		public string RuntimeID
		{
			get
			{
#if UNITY_ANDROID
				return GooglePlayID;
#else
				return AppStoreID;
#endif
			}
		}
	}

    [CreateAssetMenu(fileName = "New Leaderboard List", menuName = "Game Config/Leaderboard List", order = 100)]
    public class LeaderboardsConfig : ScriptableObject
    {
		public List<Leaderboard> List;
    }
}
