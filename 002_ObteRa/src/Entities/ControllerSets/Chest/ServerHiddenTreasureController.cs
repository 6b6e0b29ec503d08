using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Database;
using Shared.Models.Entities;

namespace ObteRa.Entities.ControllerSets.Chest;

/// <summary>
/// The treasure that an entity (a solved puzzle) gives: a loot chest of the kind, with what the
/// chest drop table of its biome gives ("{biome category}:{kind}", as "desert:minor"; in a dungeon
/// room, the biome of the dungeon's entrance), and the entity's parameters.
/// </summary>
public static class ServerHiddenTreasureController
{
    public static ServerEntityModel? SpawnChestFromEntity(Vector3 position, Guid worldId, Parameters parameters, ServerChestController.LootableChestType type, ChestStyle style)
    {
        return ServerChestController.SpawnLootChest(position, worldId, type, style, DropTableId(position, worldId, type), parameters.Dictionary);
    }

    /// <summary>
    /// The chest drop table of the kind for a chest at the position in the world: the biome's there
    /// in the outside world; in a dungeon's room (the entrance room's id is its dungeon's, a further
    /// room's parent is, as DungeonServerController finds a room's dungeon), the biome's at the
    /// dungeon's entrance; none elsewhere.
    /// </summary>
    public static string? DropTableId(Vector3 position, Guid worldId, ServerChestController.LootableChestType type)
    {
        Vector2? outside = worldId == ServerRunState.OutsideWorld?.Id ? position.ToVector2()
            : ServerGameState.DungeonLocations.TryGetValue(worldId, out var location) || ServerGameState.Worlds.TryGetValue(worldId, out var world)
              && world.ParentWorldId is { } locationId && ServerGameState.DungeonLocations.TryGetValue(locationId, out location) ? location.EntrancePosition.ToVector2() : null;
        return outside is { } at ? DropTableId(at, type) : null;
    }

    /// <summary>
    /// The chest drop table of the kind for the biome at the position in the outside world; none
    /// off the world.
    /// </summary>
    public static string? DropTableId(Vector2 position, ServerChestController.LootableChestType type)
    {
        Point tile = (position / ServerGameState.Config.TileSize.ToVector2()).ToPoint();
        string[,] biomes = ServerGameState.BiomeIds;
        return tile.X >= 0 && tile.Y >= 0 && tile.X < biomes.GetLength(0) && tile.Y < biomes.GetLength(1)
            ? $"{BiomeDataBase.GetBiomeDataOrDefault(biomes[tile.X, tile.Y]).BiomeCategory}:{type.ToString().ToLowerInvariant()}"
            : null;
    }
}
