/*
 * Adds nothing to VictimPartBehaviourBase, so the base material handling works unchanged.
 */
namespace Victims
{
    public class VictimLegsBehaviour : VictimPartBehaviourBase
    {
    }
}
