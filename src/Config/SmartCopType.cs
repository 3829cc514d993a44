/*
 * Which kind of cop an episode sends, as set in EpisodeConfig.CopType.
 */
namespace Config
{
    public enum SmartCopType
    {
        TimeCop, SwatCop
    }
}
