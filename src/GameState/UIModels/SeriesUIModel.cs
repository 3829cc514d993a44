/*
 * Wraps a SeriesModel for display, holding its owning game and a fixed array of its visible
 * episodes.
 */
using System.Linq;
using GameState.Models;

namespace GameState.UIModels
{
    public class SeriesUIModel : StructureUIModelBase
    {
        public GameUIModel Game { get; private set; }

        public EpisodeUIModel[] Episodes { get; private set; }

        public SeriesUIModel(GameUIModel game, SeriesModel model)
            :base(model)
        {
            Game = game;
            // Game is assigned first so it is already set when each episode receives this. The
            // hidden filter runs only once, here.
            Episodes = model.Episodes
                        .Where(e => e.IsHidden == false)
                        .Select(e => new EpisodeUIModel(this, e))
                        .ToArray();
        }

    }
}
