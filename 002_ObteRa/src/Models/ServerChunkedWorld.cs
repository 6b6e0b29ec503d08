using ObteRa.Entities;

namespace ObteRa.Models;

/// <summary>
/// The outside world cut into chunks, as the server keeps it: each chunk holds the entities that
/// stand on it and the crops that grow on its tiles. Sizes are in tiles, but for TileSize (the
/// pixels of a tile); a chunk is ChunkSize tiles, and the world WorldSize / ChunkSize chunks.
/// </summary>
public class ServerChunkedWorld
{
    public Guid WorldId;
    public Point WorldSize;
    public Point ChunkSize;
    public Point ViewportSize;
    public Point TileSize;
    public Point ChunkCount;
    /// <summary>
    /// The last pixel position in the world.
    /// </summary>
    public Vector2 MaximumPosition;
    public ServerWorldChunk[] Chunks;

    public ServerChunkedWorld(Point worldSize, Point chunkSize, Point viewportSize, Point tileSize)
    {
        WorldSize = worldSize;
        ChunkSize = chunkSize;
        ViewportSize = viewportSize;
        TileSize = tileSize;
        MaximumPosition = (worldSize * tileSize).ToVector2() - Vector2.One;
        ChunkCount = new Point(Math.Max(1, worldSize.X / Math.Max(1, chunkSize.X)), Math.Max(1, worldSize.Y / Math.Max(1, chunkSize.Y)));
        Chunks = new ServerWorldChunk[ChunkCount.X * ChunkCount.Y];
        for (int y = 0; y < ChunkCount.Y; y++)
        {
            for (int x = 0; x < ChunkCount.X; x++)
            {
                Chunks[y * ChunkCount.X + x] = new ServerWorldChunk
                {
                    Position = new Point(x, y),
                    Entities = new List<ServerEntityModel>(),
                    Crops = new Dictionary<Point, CropServerModel>(),
                };
            }
        }
    }

    /// <summary>
    /// The chunk a tile lies in; tiles outside the world go to the nearest chunk at the edge.
    /// </summary>
    public Point TileToChunkPosition(Point tile)
    {
        return new Point(
            Math.Clamp(tile.X / Math.Max(1, ChunkSize.X), 0, ChunkCount.X - 1),
            Math.Clamp(tile.Y / Math.Max(1, ChunkSize.Y), 0, ChunkCount.Y - 1));
    }

    /// <summary>
    /// The chunk a position (in pixels) lies in.
    /// </summary>
    public Point WorldToChunkPosition(Vector2 position)
    {
        return TileToChunkPosition(new Point((int)MathF.Floor(position.X / TileSize.X), (int)MathF.Floor(position.Y / TileSize.Y)));
    }

    public ref ServerWorldChunk GetWorldChunk(Point chunkPosition)
    {
        return ref Chunks[chunkPosition.Y * ChunkCount.X + chunkPosition.X];
    }
}
