/*
 * Kinds of unique achievement; f13Achiever counts one as won once it is marked.
 */
namespace Config
{
    public enum AchievementType
    {
        BronzeWeapon, SilverWeapon, GoldWeapon, Kill3NamedVictims, ChChChHahHahHah, ThreeFingerDiscount, DailyStreakCompleted, FirstTrade
    }
}
