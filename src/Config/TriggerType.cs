/*
 * When a game event fires: at level start or on a boss kill.
 */
namespace Config
{
    public enum TriggerType
    {
        LevelStart, BossKill
    }
}
