/*
 * Two values with no logic of their own: a schedule of once ever, or of every play.
 */
namespace GameState
{
    public enum GameEventSchedule
    {
        OneTimeEver,
        EveryPlay
    }
}
