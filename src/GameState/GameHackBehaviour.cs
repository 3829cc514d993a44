/*
 * Holds inspector-editable counts, a progress string and a weapon ID string; no method in this
 * class reads them.
 */
using UnityEngine;
using GameState.Models;

namespace GameState {
    public class GameHackBehaviour : MonoBehaviour {
        public int      BodyCount;
        public int      BloodlustRank;
        public int      DailyStreak;
        public int      MurderMarathonTimesPlayed;
        public int      MurderMarathonStreak;
        public int      MurderMarathonTotalKills;
        public int      NumTier1 = 0;
        public int      NumTier2 = 0;
        public int      NumTier3 = 0;

        /// <summary>
        /// Pairs of numbers joined by ':' and separated by '|', as in the header example.
        /// </summary>
        [Header("ex: 1:13|2:13|3:0|4:7")]
        public string   Completed = "1:13|2:13|3:13|4:13|5:13|6:13|7:13|8:13|9:13|10:13|11:13|12:13";

        public string   AddWeaponIDs;
    }
}
