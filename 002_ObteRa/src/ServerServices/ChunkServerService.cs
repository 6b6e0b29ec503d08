using ObteRa.EventBus;
using ObteRa.MessageModels.Chunks;
using ObteRa.Server;
using ObteRa.ServerManagers;
using Shared.Models;

namespace ObteRa.ServerServices;

/// <summary>
/// The outside world, chunk by chunk, as the players load it.
/// </summary>
public static class ChunkServerService
{
    /// <summary>
    /// A chunk's tiles and biomes, with a border of one tile where a neighbour chunk lies (row by
    /// row), and the entities and crops on it.
    /// </summary>
    [EventBus("get-chunk")]
    public static void OnReceive_GetChunk(Point position, EventBusArgs args)
    {
        var world = ServerRunState.ServerChunkedWorld;
        if (position.X < 0 || position.Y < 0 || position.X >= world.ChunkCount.X || position.Y >= world.ChunkCount.Y)
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        int startX = Math.Max(0, position.X * world.ChunkSize.X - 1);
        int startY = Math.Max(0, position.Y * world.ChunkSize.Y - 1);
        int endX = Math.Min(world.WorldSize.X, (position.X + 1) * world.ChunkSize.X + 1);
        int endY = Math.Min(world.WorldSize.Y, (position.Y + 1) * world.ChunkSize.Y + 1);
        var tiles = new WorldTile[(endX - startX) * (endY - startY)];
        var biomeIds = new string[tiles.Length];
        int index = 0;
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                tiles[index] = ServerGameState.WorldTiles[x, y];
                biomeIds[index++] = ServerGameState.BiomeIds[x, y];
            }
        }

        ref var chunk = ref world.GetWorldChunk(position);
        BaseServer.Instance.SendGetResponseMessage(args, new ChunkDataMessage
        {
            Position = position,
            Tiles = tiles,
            BiomeIds = biomeIds,
            Entities = chunk.Entities.ToList(),
            Crops = chunk.Crops.Values.ToList(),
            WorldItems = WorldItemServerManager.GetWorldItemsInArea(world.WorldId,
                new DorleZa.Shared.Models.RectangleF((position * world.ChunkSize * world.TileSize).ToVector2(), (world.ChunkSize * world.TileSize).ToVector2())).ToList(),
        });
    }

    /// <summary>
    /// The ids of the entities on the chunks, for a player to match its own against.
    /// </summary>
    [EventBus("get-chunk-entities")]
    public static void OnReceive_GetChunkEntities(GetChunkEntitiesRequest request, EventBusArgs args)
    {
        var world = ServerRunState.ServerChunkedWorld;
        var response = new GetChunkEntitiesResponse();
        foreach (Point position in request.Chunks)
        {
            if (position.X >= 0 && position.Y >= 0 && position.X < world.ChunkCount.X && position.Y < world.ChunkCount.Y)
            {
                response.Entities.AddRange(world.GetWorldChunk(position).Entities.Select(entity => entity.Id));
            }
        }

        BaseServer.Instance.SendGetResponseMessage(args, response);
    }
}
