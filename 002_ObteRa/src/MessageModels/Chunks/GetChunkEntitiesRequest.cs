/*
 * Request data listing chunk positions as an array of points.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Chunks;

public class GetChunkEntitiesRequest
{
    public Point[] Chunks;
}
