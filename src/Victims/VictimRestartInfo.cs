/*
 * Pairs a victim design with its integer grid coordinates.
 */
namespace Victims
{
    public class VictimRestartInfo
    {
        public VictimDesign Design;
        public int GridX;
        public int GridY;
    }
}
