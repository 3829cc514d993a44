/*
 * Groups achievement assets by category in one editor-created asset, and GetAllAchievements
 * flattens them into a single array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Achievement List", menuName = "Game Config/Achievement List", order = 100)]
    public class AchievementsConfig : ScriptableObject {
        public List<Achievement> EpisodeCompleteds;
        public List<Achievement> BodyCounts;
        public List<Achievement> BloodLustRanks;
        public List<Achievement> GrindSessionScores;
        public List<Achievement> GrindTotalScores;
        public List<Achievement> WeaponCounts;
        public Achievement AllWeapons;
        public List<Achievement> Unique;

        /// <summary>
        /// Concatenates in field order, keeping duplicates and adding the single AllWeapons entry
        /// as it is, so two episode entries and three body counts with every other list empty give
        /// six items.
        /// </summary>
        public Achievement[] GetAllAchievements() {
            var all = new List<Achievement>();
            all.AddRange(EpisodeCompleteds);
            all.AddRange(BodyCounts);
            all.AddRange(BloodLustRanks);
            all.AddRange(GrindSessionScores);
            all.AddRange(GrindTotalScores);
            all.AddRange(WeaponCounts);
            all.Add(AllWeapons);
            all.AddRange(Unique);
            return all.ToArray();
        }
    }
}
