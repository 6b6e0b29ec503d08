/*
 * A pathfinding status enum, plus a result that holds its creation time and a list of path points.
 */
using System.Collections.Generic;

namespace ObteRa.PathFinding
{
    public enum PathFindStatus
    {
        StillWorking,
        Failed,
        Success
    }

    public struct PathFindResult
    {
        public double TimeAtCreation;
        public List<Vector2> Path;
    }
}
