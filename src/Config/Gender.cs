/*
 * Male or female; EpisodeConfig keeps final victim text for each.
 */
namespace Config
{
    public enum Gender
    {
        Male, Female
    }
}
