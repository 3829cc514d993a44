using Config;

namespace GameState.Levels
{
    /// <summary>
    /// What a set level is played from: its config and what is read from it.
    /// </summary>
    public abstract class LevelAssetsBase
    {
        public LevelConfig Config { get; protected set; }

        protected LevelAssetsBase(LevelConfig config)
        {
            Config = config;
        }
    }
}
