/*
 * Marks a pathfinding graph node as open or as a wall.
 */
namespace Pathfinding {
	public enum GraphNodeType {
		Open,
		Wall
	}
}
