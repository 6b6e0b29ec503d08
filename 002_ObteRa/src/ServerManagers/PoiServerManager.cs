using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.MessageModels.Dungeons;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Dungeons;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.World.Generation;
using Shared.Models;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace ObteRa.ServerManagers;

/// <summary>
/// Places of interest put into the outside world: each size of them takes a square area, and a
/// place of interest is stamped into the middle of the area it is given.
/// </summary>
public static class PoiServerManager
{
    /// <summary>
    /// The side, in tiles, of the square area that a place of interest of this size takes.
    /// </summary>
    public static int GetAreaForSize(PoiSize size) => size switch
    {
        PoiSize.Tiny => 16,
        PoiSize.Small => 32,
        PoiSize.Medium => 48,
        PoiSize.Large => 64,
        _ => 96,
    };

    /// <summary>
    /// Stamps the poi's map into the middle of the area (in tiles). A flippable poi is mirrored at
    /// random unless overrideFlippable says whether to. The difficulty is the area's; the map's
    /// entities keep their own settings, its loot chests filled from the poi's drop tables. A poi that leads into a dungeon places it (its entrance
    /// where the map's dungeon entrance stands, else in the middle of the area), and the players
    /// are told. A boss's poi makes its place (undiscovered), which its map's owl egg takes, shown
    /// where its dungeon's entrance, else its egg, else the middle of the area stands; everyone is told.
    /// </summary>
    public static void SpawnPoi(PoiData poiData, RectangleF area, float difficulty, Random random, bool? overrideFlippable = null)
    {
        if (poiData.Map == null)
        {
            return;
        }

        bool flipped = overrideFlippable ?? (poiData.Flippable && random.Next(2) == 0);
        var map = PointOfInterestInserter.LoadTiledMap(poiData.Map);
        var topLeft = new Point((int)(area.Center.X - map.HorizontalTiles / 2f), (int)(area.Center.Y - map.VerticalTiles / 2f));
        DungeonLocationModel? location = DungeonServerManager.NewDungeonLocation(poiData, random);
        var boss = poiData.BossId == null ? null : new BossLocationModel { Id = Guid.NewGuid(), BossId = poiData.BossId, IconLocation = area.Center * FarmGame.WORLD_TILE_SIZE };
        if (boss != null)
        {
            ServerGameState.BossLocations[boss.Id] = boss;
        }

        Vector3? entrance = PointOfInterestInserter.LoadInWorldAt(poiData.Map, topLeft, flipped, location?.Id, poiData.DropTables, boss?.Id);
        if (boss != null)
        {
            BossServerController.UpdateBossLocationIconLocation(boss.Id, entrance?.ToScreenSpace() ?? boss.IconLocation);
        }

        if (location != null)
        {
            location.EntrancePosition = (entrance?.ToVector2() ?? area.Center * FarmGame.WORLD_TILE_SIZE).ToPoint();
            DungeonServerController.UpdateDungeonLocation(location);
            DungeonServerService.Send_DungeonLocationToEveryone(new DungeonLocationMessage { Location = location });
        }
    }

    /// <summary>
    /// Puts a place of interest into each area that the world generator kept: one of the area's
    /// size (if it holds it) and of its biome and location type, drawn by its weight at the
    /// area's difficulty (rounded, as the spawn tables take it), and none whose tag one placed
    /// before has. Each boss's poi (added directly, with no biome: it fits any) goes first, once, into
    /// an area of its size drawn from those of its location type (the open ground that the areas
    /// looked at keep, of none, is a clearing).
    /// </summary>
    public static void SpawnPois(WorldGenerator worldGenerator)
    {
        var table = new PoiFastLookupTable();
        table.Build(PoiDataBase.Data);
        Random random = WorldGeneratorContext.Random ?? new Random();
        var placedTags = new HashSet<string>();
        var areas = worldGenerator.PoiTree.ToList();
        foreach (PoiData boss in PoiDataBase.Data.Values.Where(poi => poi.BossId != null && poi.BiomeIds.Length == 0))
        {
            var fitting = areas.Where(area => area.Size == boss.Size && (area.LocationType == PoiLocationType.None || area.LocationType.HasFlag(boss.PoiLocationType))).ToList();
            if (fitting.Count == 0)
            {
                continue;
            }

            var chosen = fitting[random.Next(fitting.Count)];
            areas.Remove(chosen);
            SpawnPoi(boss, chosen.TileBounds, GetDifficulty(chosen.TileBounds), random, chosen.Flippable ? null : false);
        }

        foreach (var (_, area, size, biomeId, locationType, flippable) in areas)
        {
            int difficulty = GetDifficulty(area);
            if (GetAreaForSize(size) > Math.Min(area.Width, area.Height) || table.GetRandomPoi(biomeId, difficulty, size, random, locationType, placedTags) is not { } poi)
            {
                continue;
            }

            SpawnPoi(poi, area, difficulty, random, flippable ? null : false);
            if (poi.Tag != null)
            {
                placedTags.Add(poi.Tag);
            }
        }
    }

    private static int GetDifficulty(RectangleF area)
    {
        Point center = area.Center.ToPoint();
        return (int)MathF.Round(ServerGameState.Difficulties[center.X, center.Y]);
    }

    /// <summary>
    /// Decides where places of interest go in the generated world, largest first: a square of each
    /// size at a random spot of every cell four times its side, kept where all its tiles are of one
    /// biome and free of structures, and where it overlaps none kept before (each square looked at is
    /// kept in PoiPotentialPositions). Nothing when pois are disabled.
    /// </summary>
    public static void DecidePoiLocations(WorldGenerator worldGenerator)
    {
        if (WorldGeneratorContext.DisablePois)
        {
            return;
        }

        Random random = WorldGeneratorContext.Random ?? new Random();
        worldGenerator.PoiPotentialPositions.Clear();
        foreach (PoiSize size in Enum.GetValues<PoiSize>().Distinct().Reverse())
        {
            int side = GetAreaForSize(size);
            int cell = side * 4;
            for (int cellY = 0; cellY + side <= worldGenerator.Height; cellY += cell)
            {
                for (int cellX = 0; cellX + side <= worldGenerator.Width; cellX += cell)
                {
                    int x = cellX + random.Next(Math.Min(cell, worldGenerator.Width - cellX) - side + 1);
                    int y = cellY + random.Next(Math.Min(cell, worldGenerator.Height - cellY) - side + 1);
                    worldGenerator.PoiPotentialPositions.Add((new RectangleF(x, y, side, side), size));
                    if (IsOpenGroundOfOneBiome(worldGenerator, x, y, side, out string biomeId))
                    {
                        worldGenerator.TryAddPointOfInterest(size.ToString(), new RectangleF(x, y, side, side), biomeId, PoiLocationType.None, true);
                    }
                }
            }
        }
    }

    private static bool IsOpenGroundOfOneBiome(WorldGenerator worldGenerator, int left, int top, int side, out string biomeId)
    {
        biomeId = worldGenerator.Biomes[left + top * worldGenerator.Width].BaseId;
        for (int y = top; y < top + side; y++)
        {
            for (int x = left; x < left + side; x++)
            {
                if (worldGenerator.Biomes[x + y * worldGenerator.Width].BaseId != biomeId
                    || ServerGameState.WorldTiles[x, y].Structure != WorldTile.StructureType.None)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
