using System.Xml;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Tiled;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Models;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared;
using Shared.Models;
using Shared.World;

namespace ObteRa.World.Generation;

/// <summary>
/// Stamps a map into a world of tiles: its ground and structure layers (as SharedWorldHandler reads
/// them) with their heights, and, into the outside world, the entities it places.
/// </summary>
public static class PointOfInterestInserter
{
    /// <summary>
    /// Puts the named map into the outside world with its top left corner at the tile position,
    /// mirrored left to right when flipped. With a dungeon location, the map's dungeon entrances lead
    /// into it; tells where the last of them stands. With a place of interest's chest drop tables, its
    /// loot chests hold what the table of their kind gives. With a boss location, the map's owl egg
    /// takes it, as an entrance takes its dungeon. The players that have the place loaded are told
    /// of the entities it places.
    /// </summary>
    public static Vector3? LoadInWorldAt(string mapName, Point tilePosition, bool flipped = false, Guid? dungeonLocationId = null, DropTables? dropTables = null,
        Guid? bossLocationId = null)
    {
        ServerWorldData worldData = ServerWorldDataManager.GetWorldDataOrNull(mapName)
                                    ?? throw new ArgumentException($"No map named {mapName}", nameof(mapName));
        TiledMap map = LoadTiledMap(mapName);
        PlaceTilesBasedOnTileMapShared(tilePosition, flipped, map, mapName, false, true,
            ServerGameState.WorldTiles, ServerRunState.TileHeights);

        Vector3 offset = (tilePosition.ToVector2() * FarmGame.WORLD_TILE_SIZE).ToVector3Xy();
        Vector3? entrance = null;
        foreach (ServerEntitySpawnData spawnData in worldData.EntitySpawnData)
        {
            Vector3 position = spawnData.Position;
            if (flipped)
            {
                position.X = map.PixelWidth - position.X;
            }

            var args = new SpawnEntityArgs
            {
                Id = Guid.NewGuid(),
                BaseId = spawnData.BaseId,
                WorldId = ServerRunState.OutsideWorld!.Id,
                Position = position + offset,
                Direction = spawnData.Direction,
                FrameOverride = spawnData.FrameOverride,
            };
            args.AddParameters(spawnData.Parameters);
            if (dungeonLocationId != null && (spawnData.BaseId == EntityIds.DungeonEntrance || spawnData.BaseId == EntityIds.DungeonEntranceHidden))
            {
                args.AddParameters(new Dictionary<string, string> { ["locationId"] = dungeonLocationId.Value.ToString() });
                entrance = args.Position;
            }

            if (bossLocationId != null && spawnData.BaseId == EntityIds.OwlEgg)
            {
                args.AddParameters(new Dictionary<string, string> { ["locationId"] = bossLocationId.Value.ToString() });
            }

            if (dropTables is { } tables && ServerChestController.IsLootChest(spawnData.BaseId))
            {
                args.InventoryId = ServerChestController.CreateLootInventory(ServerChestController.GetChestType(spawnData.BaseId) switch
                {
                    ServerChestController.LootableChestType.Major => tables.Major,
                    ServerChestController.LootableChestType.Poi => tables.Poi,
                    _ => tables.Minor,
                }).Id;
            }

            EntityServerManager.SpawnEntity(args);
        }

        return entrance;
    }

    /// <summary>
    /// The tiles of a map (no textures), read from the Tiled map that its map file names first.
    /// </summary>
    public static TiledMap LoadTiledMap(string mapName)
    {
        string tiledMapName;
        using (var reader = new BinaryReader(File.OpenRead(Path.Combine(ServerDataSetup.ContentPath, mapName + ServerWorldDataManager.MapFileExtension))))
        {
            tiledMapName = reader.ReadString();
        }

        var document = new XmlDocument();
        document.Load(Path.Combine(ServerDataSetup.ContentPath, tiledMapName + ".tmx"));
        return TiledMapParser.ParseXMLDataOnly(document, null!);
    }

    /// <summary>
    /// Writes the map's tiles into worldTiles with the map's top left corner at tilePosition; what
    /// falls outside the world is left out. A cell where the map has no ground keeps the world's
    /// tile unless overwriteWithEmpty, and the map's heights go in with placeHeights. Tells whether
    /// anything changed, and whether a tile (what is drawn) did.
    /// </summary>
    public static (bool modificationDetected, bool graphicChanged) PlaceTilesBasedOnTileMapShared(Point tilePosition,
        bool flipped, TiledMap map, string mapName, bool overwriteWithEmpty, bool placeHeights,
        WorldTile[,] worldTiles, sbyte[,] tileHeights)
    {
        if (SharedWorldHandler.LoadWorldTilesFromTiledMap(map, mapName) is not var (tiles, heights))
        {
            return (false, false);
        }

        bool modificationDetected = false, graphicChanged = false;
        int width = tiles.GetLength(0), height = tiles.GetLength(1);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int worldX = tilePosition.X + (flipped ? width - 1 - x : x), worldY = tilePosition.Y + y;
                if (worldX < 0 || worldY < 0 || worldX >= worldTiles.GetLength(0) || worldY >= worldTiles.GetLength(1)
                    || (tiles[x, y].Ground == WorldTile.GroundType.None && !overwriteWithEmpty))
                {
                    continue;
                }

                if (!worldTiles[worldX, worldY].Equals(tiles[x, y]))
                {
                    worldTiles[worldX, worldY] = tiles[x, y];
                    modificationDetected = graphicChanged = true;
                }

                if (placeHeights && tileHeights[worldX, worldY] != heights[x, y])
                {
                    tileHeights[worldX, worldY] = heights[x, y];
                    modificationDetected = true;
                }
            }
        }

        return (modificationDetected, graphicChanged);
    }
}
