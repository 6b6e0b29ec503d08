/*
 * Runs three checks on building data. The first reads the player house's interior map file, whose
 * first string names a Tiled map. It parses that map into a World made without its constructor and
 * expects a 16 by 16 grid that is all floor. The second spawns a bed in an entity system and shows
 * that a chest's shape hits the bed among the static collisions near it, but not 32 units along x.
 * The third loads the server's world data if it is empty. It expects every building with a working
 * citizen slot, apart from the trading post, to spawn a job interaction area in its exterior map.
 */
using System.Runtime.CompilerServices;
using System.Xml;
using Calratec.Database.Doodad;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using ObteRa.Data.ServerDataSetups;
using ObteRa.World;
using Shared.Constants;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Construction;
using Tests.Calratec.Play;
using Tests.Shared;

namespace Tests.Calratec.World;

[Collection(SharedDataCollection.Name)]
public class BuildingMapsTests
{
    [Fact]
    public void ThePlayerHousesInteriorHasFloorUnderItsRoomForFurniture()
    {
        // The interior's map file names its Tiled map, read as WorldLoader reads it.
        var interior = BuildingDataBase.GetBuildingOrMissing("building:player_house:0").InteriorMap;
        // The .cmx file under Content is read only for its first string, which BinaryReader reads
        // length-prefixed.
        using var reader = new BinaryReader(File.OpenRead(Path.Join("Content", interior + ".cmx")));
        var document = new XmlDocument();
        document.Load(Path.Join("Content", reader.ReadString() + ".tmx"));
        // The World is made without its constructor, and only its Map field is set by reflection,
        // from the parsed Tiled document.
        var world = (global::Calratec.World.World)RuntimeHelpers.GetUninitializedObject(typeof(global::Calratec.World.World));
        typeof(global::Calratec.World.World).GetField(nameof(world.Map))!.SetValue(world, TiledMapParser.ParseXMLDataOnly(document, null!));

        // The ! asserts that the interior tiles load from this map.
        var tiles = world.LoadInteriorTilesFromMap()!;
        Assert.Equal((16, 16), (tiles.GetLength(0), tiles.GetLength(1)));
        Assert.All(tiles.Cast<InteriorTile>(), tile => Assert.Equal(InteriorTile.Floor, tile));
    }

    [Fact]
    public void APlacedPieceOfFurnitureStandsInTheWayOfAnotherPlacedOverItInsideABuilding()
    {
        // Inside a building furniture mode checks a new piece against the static collisions only.
        EntityTemplateTests.LoadDoodads();
        var system = new EntitySystem();
        var bed = DoodadDatabaseManager.SpawnDoodad(DoodadDatabaseManager.Names["bed"], system, false, true)!;
        bed.Position = new Vector3(32, 99, 0);
        // The collision group is initialized only after the bed has its position.
        system.CollisionGroup.Initialize(system);
        // The chest is spawned in its own system so that only its shape is used, and it is not
        // among the bed's collisions.
        var chest = DoodadDatabaseManager.SpawnDoodad(DoodadDatabaseManager.Names["placeable_chest"], new EntitySystem(), false, true)!;
        var collisions = new List<CollisionData>();

        // A chest at (36, 101) is 4 and 2 units from the bed, so it hits.
        system.CollisionGroup.GetAllStaticCollisions(new Vector3(36, 101, 0), Vector2.Zero, chest.Shape, CollisionMasks.None, 0, collisions);
        Assert.NotEmpty(collisions);
        collisions.Clear();
        // At (64, 99), 32 units further along x, it hits nothing.
        system.CollisionGroup.GetAllStaticCollisions(new Vector3(64, 99, 0), Vector2.Zero, chest.Shape, CollisionMasks.None, 0, collisions);
        Assert.Empty(collisions);
    }

    [Fact]
    public void EachBuildingWhoseCitizenSlotsHaveAJobHasTheJobsInteractionAreaInItsExterior()
    {
        EntityTemplateTests.LoadDoodads();
        // The world data is loaded only if nothing has loaded it yet.
        if (ServerWorldDataManager.WorldData.Count == 0)
            new ServerDataSetup().SetupDataFileLoading();
        // The trading post's own interaction opens its window.
        var buildings = ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Building)
            .Select(construction => BuildingDataBase.GetBuildingOrMissing(construction.SpawnedId))
            .Where(building => building.BuildingTypeId != "trading_post" && building.CitizenSlots.Any(slot => slot.JobId != JobIds.UnemployedId)).ToList();

        // These two asserts keep the check below from passing on an empty list.
        Assert.Contains(buildings, building => building.BuildingTypeId == "carpenter");
        Assert.Contains(buildings, building => building.BuildingTypeId == "blacksmith");
        // GetWorldDataOrNull's ! makes a missing exterior map fail the test with a null
        // dereference.
        Assert.All(buildings, building => Assert.Contains(ServerWorldDataManager.GetWorldDataOrNull(building.ExteriorMap)!.EntitySpawnData,
            spawn => spawn.BaseId == DoodadDatabaseManager.Names["job_interaction_area"]));
    }
}
