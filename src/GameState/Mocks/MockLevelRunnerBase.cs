/*
 * Level runner whose GetLevelKills always reports zero kills.
 */
using GameState.Levels;

namespace GameState.Mocks
{
    public class MockLevelRunnerBase : LevelRunnerBase
    {
        protected override int GetLevelKills()
        {
            return 0;
        }
    }
}
