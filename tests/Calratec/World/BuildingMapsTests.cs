using System.Runtime.CompilerServices;
using System.Xml;
using Calratec.Database.Doodad;
using DorleZa.Shared.Tiled;
using ObteRa.Data.ServerDataSetups;
using ObteRa.World;
using Shared.Constants;
using Shared.Data;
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
        using var reader = new BinaryReader(File.OpenRead(Path.Join("Content", interior + ".cmx")));
        var document = new XmlDocument();
        document.Load(Path.Join("Content", reader.ReadString() + ".tmx"));
        var world = (global::Calratec.World.World)RuntimeHelpers.GetUninitializedObject(typeof(global::Calratec.World.World));
        typeof(global::Calratec.World.World).GetField(nameof(world.Map))!.SetValue(world, TiledMapParser.ParseXMLDataOnly(document, null!));

        var tiles = world.LoadInteriorTilesFromMap()!;
        Assert.Equal((16, 16), (tiles.GetLength(0), tiles.GetLength(1)));
        Assert.All(tiles.Cast<InteriorTile>(), tile => Assert.Equal(InteriorTile.Floor, tile));
    }

    [Fact]
    public void EachBuildingWhoseCitizenSlotsHaveAJobHasTheJobsInteractionAreaInItsExterior()
    {
        EntityTemplateTests.LoadDoodads();
        if (ServerWorldDataManager.WorldData.Count == 0)
            new ServerDataSetup().SetupDataFileLoading();
        // The trading post's own interaction opens its window.
        var buildings = ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Building)
            .Select(construction => BuildingDataBase.GetBuildingOrMissing(construction.SpawnedId))
            .Where(building => building.BuildingTypeId != "trading_post" && building.CitizenSlots.Any(slot => slot.JobId != JobIds.UnemployedId)).ToList();

        Assert.Contains(buildings, building => building.BuildingTypeId == "carpenter");
        Assert.Contains(buildings, building => building.BuildingTypeId == "blacksmith");
        Assert.All(buildings, building => Assert.Contains(ServerWorldDataManager.GetWorldDataOrNull(building.ExteriorMap)!.EntitySpawnData,
            spawn => spawn.BaseId == DoodadDatabaseManager.Names["job_interaction_area"]));
    }
}
