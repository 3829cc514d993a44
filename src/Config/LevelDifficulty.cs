/*
 * The three difficulty grades a level can have, easiest first.
 */
namespace Config
{
    public enum LevelDifficulty
    {
        Easy, Medium, Hard
    }
}
