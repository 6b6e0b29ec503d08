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
        string? dropTableId = BiomeIdAt(position, worldId) is { } biomeId
            ? $"{BiomeDataBase.GetBiomeDataOrDefault(biomeId).BiomeCategory}:{type.ToString().ToLowerInvariant()}"
            : null;
        return ServerChestController.SpawnLootChest(position, worldId, type, style, dropTableId, parameters.Dictionary);
    }

    private static string? BiomeIdAt(Vector3 position, Guid worldId)
    {
        Point tile = (position.ToVector2() / ServerGameState.Config.TileSize.ToVector2()).ToPoint();
        if (worldId != ServerRunState.OutsideWorld?.Id)
        {
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world) || world.ParentWorldId is not { } locationId
                || !ServerGameState.DungeonLocations.TryGetValue(locationId, out var location))
            {
                return null;
            }

            tile = location.EntrancePosition;
        }

        string[,] biomes = ServerGameState.BiomeIds;
        return tile.X >= 0 && tile.Y >= 0 && tile.X < biomes.GetLength(0) && tile.Y < biomes.GetLength(1) ? biomes[tile.X, tile.Y] : null;
    }
}
