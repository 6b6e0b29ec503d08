/*
 * Runs the world generator through WorldGenerationManager and WorldGenerator at small map sizes,
 * then checks what it leaves in the static ServerGameState and WorldGeneratorContext: tiles,
 * biomes, spawn, entities, dungeons and boss locations. Every assert reads that shared static
 * state right after a generation, so each test sees only what its own last generation left there.
 * Some tests use the manager's start-then-finish path. Others call single WorldGenerator steps
 * directly, such as TryAddPointOfInterest, or GenerateBaseMaps followed by GenerateTiles.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Models.Worlds;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Game;
using ObteRa.ServerManagers;
using ObteRa.World.Generation;
using ObteRa.Entities;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Dungeons;
using Shared;
using Shared.Models;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;

namespace Tests.ObteRa;

/// <summary>
/// Joins the shared-data collection, so a generation never runs beside another test that touches
/// the same static game state.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class WorldGenerationTests
{
    [Fact]
    public void ANewWorldIsGeneratedTheSameFromItsSeedWithThreeFlintsByWaterNearItsSpawnKeepsNothingOfTheGameBeforeAndGivesItsGameStateToSave()
    {
        // Local helper that generates a full 64 by 64 world from the given seed and returns the
        // tiles it left in ServerGameState. Its asserts make a crash, or a result with no
        // game_state entry, fail the calling test at once.
        WorldTile[,] Generate(int seed)
        {
            var manager = new WorldGenerationManager();
            // The seed is the only argument that differs between the two calls, so any difference
            // in the tiles comes from state carried over rather than from the config.
            manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64), false, false, false, seed, ""), null!);
            // FinishGenerating returns the files to write as (path, object) pairs, and the game
            // state must be among them.
            List<(string filePath, object dataObject)> data = manager.FinishGenerating();
            Assert.False(WorldGeneratorContext.WorldGeneratorCrash);
            Assert.Contains(data, file => file.filePath == "game_state");
            // The tiles are read from the static game state, so the returned array is whatever the
            // latest generation left there.
            return ServerGameState.WorldTiles;
        }

        WorldTile[,] first = Generate(58);
        // Only the first dimension is checked; 64 matches the X of the requested size.
        Assert.Equal(64, first.GetLength(0));
        Assert.Single(ServerGameState.Worlds.Values, world => world.Type == WorldModel.WorldType.Outside);
        // For a 64 by 64 world the spawn is expected at its centre, (32, 32).
        Assert.Equal(new Point(32, 32), ServerGameState.SpawnTile);
        // Entity positions are in world units, so dividing by the tile size gives tiles, which are
        // measured against the spawn at (32, 32). For example, a flint 10 tiles east of the spawn
        // has distance 10 and counts; at least three flints must lie under 20 tiles away.
        Assert.True(ServerGameState.Entities.Values.Count(entity => entity.BaseId == EntityIds.FlintEntityGuid && Vector2.Distance(entity.Position.ToVector2() / SharedGlobals.TileSize, new Vector2(32)) < 20) >= 3);

        // A building added between the two runs stands for an earlier game, and the second
        // generation must clear it, as the final assert checks.
        ServerGameState.Buildings[Guid.NewGuid()] = new global::ObteRa.SimulationModels.BuildingSimulationModel();
        WorldTile[,] again = Generate(58);
        // Tiles are compared only by ground and structure, flattened through Cast, so the same
        // seed must reproduce both layers in the same order.
        Assert.Equal(first.Cast<WorldTile>().Select(tile => (tile.Ground, tile.Structure)), again.Cast<WorldTile>().Select(tile => (tile.Ground, tile.Structure)));
        Assert.Empty(ServerGameState.Buildings);
    }

    [Fact]
    public void AGenerationWhoseDataCannotBeLoadedEndsAsACrashOfItsOwnThread()
    {
        // With no content folder the maps cannot be looked for.
        string contentPath = ServerDataSetup.ContentPath;
        // With ContentPath null, loading fails inside the generator thread. The finally block
        // restores the path so later tests can still load data.
        ServerDataSetup.ContentPath = null!;
        try
        {
            var manager = new WorldGenerationManager();
            manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64)), null!);
            // Joins the generator thread instead of calling FinishGenerating, then reads the crash
            // flag that the thread left in the static context.
            manager.GeneratorThread.Join();
            Assert.True(WorldGeneratorContext.WorldGeneratorCrash);
        }
        finally
        {
            ServerDataSetup.ContentPath = contentPath;
        }
    }

    [Fact]
    public void ANewWorldHoldsItsBiomeAndPlacesOfInterestWithTheDungeonsTheyLeadInto()
    {
        var manager = new WorldGenerationManager();
        // Forest is passed as the biome, so every tile's biome is expected to be Forest.
        manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64), false, true, false, 0, BiomeIds.Forest), null!);
        manager.FinishGenerating();

        Assert.All(ServerGameState.BiomeIds.Cast<string>(), biome => Assert.Equal(BiomeIds.Forest, biome));
        // A small and a tiny place: each map places a dungeon entrance, the small one's (the boss place of its size, which fits any
        // biome, placed first) leads into its dungeon.
        ServerEntityModel[] entrances = ServerGameState.Entities.Values.Where(entity => entity.BaseId == EntityIds.DungeonEntrance).ToArray();
        // There are two entrances but only one dungeon location, so exactly one entrance may carry
        // a locationId that matches it.
        Assert.Equal(2, entrances.Length);
        DungeonLocationModel dungeon = Assert.Single(ServerGameState.DungeonLocations.Values);
        Assert.Equal("boss:di_inferi", dungeon.PoiDataId);
        Assert.Equal("di_inferi_arena", Assert.Single(dungeon.Rooms.Values).DataId);
        // An entrance links to its dungeon through the string form of the dungeon's Guid in its
        // locationId parameter.
        ServerEntityModel entrance = Assert.Single(entrances, entity => entity.Parameters?.GetValueOrDefault("locationId") == dungeon.Id.ToString());
        Assert.Equal(entrance.Position.ToVector2().ToPoint(), dungeon.EntrancePosition);
        Assert.Equal(DungeonState.Undiscovered, dungeon.State);
        // Each place kept is one of the squares looked at, of its size (the debug views draw both).
        WorldGenerator generator = WorldGeneratorContext.WorldGenerator!;
        // PoiTree holds the places kept, and PoiPotentialPositions holds every candidate square
        // with its size. Each kept place must appear among the candidates, and having more than
        // two candidates shows that some squares went unused.
        Assert.Equal(2, generator.PoiTree.Count);
        Assert.All(generator.PoiTree, poi => Assert.Contains((poi.TileBounds, poi.Size), generator.PoiPotentialPositions));
        Assert.True(generator.PoiPotentialPositions.Count > 2);
    }

    [Fact]
    public void ANewWorldHoldsEachBossPlaceOnceInAnAreaOfItsSizeWithItsLocationWhichTheOwlsQuestDiscovers()
    {
        var manager = new WorldGenerationManager();
        // A 576 by 576 plains world in which the loop below expects every boss place that has no
        // biome restriction.
        manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(576, 576), false, true, false, 0, BiomeIds.Plains), null!);
        manager.FinishGenerating();

        // Each is shown where its dungeon's entrance stands, the owl's where its egg, which takes its place, stands.
        var areas = WorldGeneratorContext.WorldGenerator!.PoiTree;
        ServerEntityModel egg = Assert.Single(ServerGameState.Entities.Values, entity => entity.BaseId == EntityIds.OwlEgg);
        // Only boss places with an empty biome list are checked. Each must give exactly one boss
        // location whose icon, converted to tiles, falls inside a kept area of the same size.
        foreach (PoiData poi in PoiDataBase.Data.Values.Where(poi => poi.BossId != null && poi.BiomeIds.Length == 0))
        {
            BossLocationModel location = Assert.Single(ServerGameState.BossLocations.Values, location => location.BossId == poi.BossId);
            Assert.Contains(areas, area => area.Size == poi.Size && area.TileBounds.Contains(location.IconLocation / FarmGame.WORLD_TILE_SIZE));
            // The icon is expected at the dungeon entrance when the place has a dungeon. Otherwise
            // it is expected at the entity whose locationId names this location, converted with
            // ToScreenSpace. Only the owl's location is expected to be Discovered.
            Vector2 shownAt = ServerGameState.DungeonLocations.Values.SingleOrDefault(dungeon => dungeon.PoiDataId == poi.Id)?.EntrancePosition.ToVector2()
                              ?? ServerGameState.Entities.Values.Single(entity => entity.Parameters?.GetValueOrDefault("locationId") == location.Id.ToString()).Position.ToScreenSpace();
            Assert.Equal((shownAt, poi.Id == "boss:owl" ? BossLocationState.Discovered : BossLocationState.Undiscovered), (location.IconLocation, location.LocationState));
        }

        Assert.Equal(4, ServerGameState.BossLocations.Count);
        // The egg's locationId parameter parses to the key of the minervas_owl location, which
        // ties the egg to that location.
        Assert.Equal("boss:minervas_owl", ServerGameState.BossLocations[Guid.Parse(egg.Parameters!["locationId"])].BossId);
    }

    [Fact]
    public void APlaceOfInterestsLootChestHoldsWhatItsPlacesChestDropTableOfItsKindGives()
    {
        // Data files are loaded and a new game state is set up, then a place is spawned into it
        // directly, without a full generation.
        var setup = new ServerDataSetup();
        setup.SetupDataFileLoading();
        setup.Setup();
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));
        // Spawns the tiny ruins into a 16 by 16 square at (27, 24) with Random(1), so the rolls
        // use a fixed seed.
        PoiServerManager.SpawnPoi(PoiDataBase.Data["start:tiny:tiny_ruins"], new RectangleF(27, 24, 16, 16), 0, new Random(1), false);

        // Exactly one major loot chest must exist. Its inventory_id parameter, parsed as a Guid,
        // is the key of its inventory in ServerGameState.
        var chest = ServerGameState.Entities.Values.Single(entity => entity.BaseId == EntityIds.LootChestMajor);
        // A start place's major chest table is start:poi, which always gives coal.
        Assert.True(ServerGameState.Inventories[Guid.Parse(chest.Parameters!["inventory_id"])].GetItemCount("material:coal") > 0);
    }

    [Fact]
    public void APlaceOfInterestTakesTheLargestSizeItsAreaHoldsAndNoneOverlapsAnother()
    {
        var generator = new WorldGenerator();
        // A 40 by 50 area holds a Small place. An area at (30, 30) overlaps it and is refused. A
        // 10 by 10 area starting at x 40 only touches the first area's edge, so it is accepted and
        // takes a Tiny place.
        Assert.True(generator.TryAddPointOfInterest("desert-dry", new RectangleF(0, 0, 40, 50), BiomeIds.Desert, PoiLocationType.Clearing, false));
        Assert.False(generator.TryAddPointOfInterest("desert-wet", new RectangleF(30, 30, 20, 20), BiomeIds.Desert, PoiLocationType.Clearing, false));
        Assert.True(generator.TryAddPointOfInterest("desert-wet", new RectangleF(40, 0, 10, 10), BiomeIds.Desert, PoiLocationType.Clearing, false));
        Assert.Equal([PoiSize.Small, PoiSize.Tiny], generator.PoiTree.Select(poi => poi.Size));
    }

    [Fact]
    public void ADesertWiderThanItIsHighLooksForItsPlacesOfInterestInsideItsOwnRows()
    {
        // GenerateBaseMaps runs before GenerateTiles. Every place kept must end at or above row
        // 64, the world's height.
        var config = WorldGenerationManager.CreateGameConfig(new Point(256, 64), false, true, false, 1, BiomeIds.Desert);
        var generator = new WorldGenerator();
        generator.GenerateBaseMaps(config);
        generator.GenerateTiles(config);
        Assert.All(generator.PoiTree, poi => Assert.True(poi.TileBounds.Bottom <= 64));
    }

    [Fact]
    public void ANewWorldsRegionsAreItsKeyBiomesWithTheTownWhereItsGameSpawns()
    {
        // Maps each KeyBiomes value to its biome id; values that map to null are dropped by
        // OfType<string>.
        var keyBiomeIds = Enum.GetValues<KeyBiomes>().Select(WorldGenerator.GetKeyBiomeId).OfType<string>().ToHashSet();
        foreach (int seed in new[] { 1, 2, 3 })
        {
            // For three seeds, a 1152 by 64 base map may hold only key biomes, and the tile at
            // (576, 32), the map's centre, must be plains.
            var config = WorldGenerationManager.CreateGameConfig(new Point(1152, 64), false, false, false, seed, "");
            new WorldGenerator().GenerateBaseMaps(config);
            Assert.All(ServerGameState.BiomeIds.Cast<string>().Distinct(), biome => Assert.Contains(biome, keyBiomeIds));
            Assert.Equal(BiomeIds.Plains, ServerGameState.BiomeIds[576, 32]);
        }
    }
}
