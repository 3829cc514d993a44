/*
 * Tracks one series's start, completion and episode unlocks, and relays level start and end events
 * from its levels to the parent game. Both notifications reject levels whose episode belongs to
 * another series. Configure builds the episode child models from config and picks the credits
 * episode among them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameState.Persistence.Models;

namespace GameState.Models
{
    public class SeriesModel : StructureModelBase
    {
        #region Fields
        Config.SeriesConfig _seriesConfig;
        #endregion

        #region Properties
        // Parents
        public GameModel Game { get { return (GameModel)Parent; } }

        // Sub-models
        public EpisodeModel[] Episodes { get; protected set; }
        public EpisodeModel PlayCreditsEpisode { get; protected set; }
        #endregion

        public SeriesModel() {}

        public void LevelStarted(LevelModel levelModel)
        {
            if (levelModel.Episode.Series != this)
            {
                throw new Exception("Series was notified of start of another series's level");
            }

            // Only the first level start records the start date; later starts just pass through to
            // the game.
            if (!Started)
            {
                Started = true;
                StartDate = DateTime.Now;
            }

            Game.LevelStarted(levelModel);
        }

        public void LevelEnded(bool levelWon, bool levelSkipped, LevelModel levelModel)
        {
            if (levelModel.Episode.Series != this)
            {
                throw new Exception("Series was notified of completion of another series's level");
            }

            // Completion is checked before the game hears of the level end. When the series is
            // already complete, or some episode is not, the code takes the unlocking branch
            // instead.
            if (!Completed && Episodes.All(e => e.Completed))
            {
                Completed = true;
                CompleteDate = DateTime.Now;
            }
            else
            {
                // Every locked episode whose price is at or below the game's total body count is
                // unlocked, in NumberInSet order; with a count of 50, locked episodes priced 30
                // and 80 leave only the first unlocked.
                List<EpisodeModel> unlockableEpisodes = Episodes.Where(e => e.Locked && Game.TotalBodyCount >= e.Price).OrderBy(e => e.NumberInSet).ToList();

                if (unlockableEpisodes.Count > 0)
                {
                    unlockableEpisodes.ForEach(e => {
                        e.Unlock();
                    });
                }
            }

            Game.LevelEnded(levelWon, levelSkipped, levelModel);
        }

        protected override void Configure(Config.ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);

            _seriesConfig = (Config.SeriesConfig)config;
            Completed = false;

            Episodes = CreateChildModels<Config.EpisodeConfig, EpisodeModel>(this, _seriesConfig.Episodes);
            // First throws InvalidOperationException if no created episode has the configured
            // credits episode's InternalID as its ID.
            PlayCreditsEpisode = Episodes.First(e => e.ID == _seriesConfig.PlayCreditsEpisode.InternalID);
        }

        protected override PersistStructureBase ToPersistStructureObject()
        {
            return new PersistSeries();
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            base.FromPersistableObjectImplementation(persistableObject);
        }
    }
}
