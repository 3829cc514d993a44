using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Connect.Achievements;

namespace GameState.Achievements
{
    /// <summary>
    /// Decides which achievements of the config are won. Progress ones are read from the game model
    /// against their ValueInt, or ValueString for an episode's ID; unique ones are won once marked.
    /// </summary>
    public class f13Achiever : IAchiever
    {
        private readonly GameModel _gameModel;
        private readonly HashSet<AchievementType> _wonUniqueAchievements = new HashSet<AchievementType>();

        public f13Achiever(GameModel gameModel, AchievementsConfig achievementsConfig)
        {
            _gameModel = gameModel;
            AchievementsConfig = achievementsConfig;
        }

        public AchievementsConfig AchievementsConfig { get; private set; }

        public string[] GetAllAchievementRuntimeIDs()
        {
            return AchievementsConfig.GetAllAchievements().Where(a => a != null).Select(a => a.RuntimeID).ToArray();
        }

        /// <summary>
        /// The bloodlust rank counts from 1, as shown to the player. All weapons is won once every
        /// weapon has been unlocked, even if some were traded away since.
        /// </summary>
        public List<string> GetWonAchievementRuntimeIDs()
        {
            var won = new List<Achievement>();
            won.AddRange(AchievementsConfig.EpisodeCompleteds.Where(a => _gameModel.AllEpisodes.Any(e => e.ID == a.ValueString && e.Completed)));
            won.AddRange(AchievementsConfig.BodyCounts.Where(a => _gameModel.TotalBodyCount >= a.ValueInt));
            won.AddRange(AchievementsConfig.BloodLustRanks.Where(a => _gameModel.Loot.LootDropCount + 1 >= a.ValueInt));
            won.AddRange(AchievementsConfig.GrindSessionScores.Where(a => _gameModel.Loot.GrindHighScore >= a.ValueInt));
            won.AddRange(AchievementsConfig.GrindTotalScores.Where(a => _gameModel.Loot.GrindTotalKills >= a.ValueInt));
            won.AddRange(AchievementsConfig.WeaponCounts.Where(a => _gameModel.GetCountUniqueOwnedWeapons() >= a.ValueInt));
            if (AchievementsConfig.AllWeapons != null && _gameModel.AllWeapons.All(w => !w.Locked))
            {
                won.Add(AchievementsConfig.AllWeapons);
            }
            won.AddRange(AchievementsConfig.Unique.Where(a => _wonUniqueAchievements.Contains(a.Type)));

            return won.Select(a => a.RuntimeID).ToList();
        }

        /// <summary>
        /// Returns the achievement's runtime ID, or null when the config has no unique achievement
        /// of that type.
        /// </summary>
        public string MarkUniqueAchievementWon(AchievementType type)
        {
            _wonUniqueAchievements.Add(type);

            Achievement achievement = AchievementsConfig.Unique.FirstOrDefault(a => a.Type == type);
            return achievement == null ? null : achievement.RuntimeID;
        }
    }
}
