
/*
 * Pathfinding node holding a position, a cost, a heuristic and the previous position.
 */
namespace ObteRa.PathFinding
{
    public struct PathFindNode2
    {
        public Vector2 Pos;
        public float Cost;
        public float Heuristic;
        public Vector2 Previous;
    }
}
