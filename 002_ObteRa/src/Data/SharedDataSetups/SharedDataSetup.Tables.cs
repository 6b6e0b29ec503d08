using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Models;
using ObteRa.Models.SpawnSystem;

namespace ObteRa.Data.SharedDataSetups;

/// <summary>
/// What the setup methods fill: the crops and the spawn tables.
/// </summary>
public partial class SharedDataSetup
{
    public readonly List<CropData> Crops = new();
    public readonly List<SpawnTable> SpawnTables = new();

    /// <summary>
    /// Fills the databases that the client and the server both read: the shared game data, the rewards it names, the
    /// biomes, the job windows' recipe groups, the crops, the places of interest, the spawn tables (before the server's biomes
    /// name them) and the citizens' kinds.
    /// </summary>
    public void SharedSetup()
    {
        Shared.Data.SharedDataSetup.Setup();
        RewardDataBase.AddRewards(SetupRewards());
        BiomeDataBase.AddBiomeData(SetupBiomes());
        WorkRecipeGroupDataBase.AddRecipeGroups(SetupWorkRecipeGroups());
        SetupCrops();
        CropDataBase.AddCrops(Crops);
        PoiDataBase.AddPoiData(SetupPoiData());
        SetupSpawnTables();
        SpawnTableDataBase.AddSpawnTables(SpawnTables);
        CitizenDataBase.AddCitizens(SetupCitizens());
    }

    /// <summary>
    /// The citizens' kinds, in their plainest form: the generic citizen that the citizens made up
    /// and met in the wild are, the town citizen's entity, with each citizen stat at its default but
    /// its efficiency, 10: a work order's progress of 1 a second (that stat's default, 0, makes none).
    /// </summary>
    public static List<CitizenData> SetupCitizens()
    {
        var stats = Shared.Data.SharedDataSetup.SetupCitizenStats().ToDictionary(stat => stat.Id, stat => stat.DefaultValue);
        stats[Shared.Models.Stats.StatId.Citizen_Efficiency] = 10;
        return [new CitizenData { Id = Helpers.RandomCitizenGenerator.GenericCitizenId, BaseEntityGuid = Shared.EntityIds.GenericCitizenBaseId, IconId = "citizen", DefaultStats = stats }];
    }

    private static DropTables CreateDropTables(string minor, string major, string supplies, string poi)
    {
        return new DropTables { Minor = minor, Major = major, Supplies = supplies, Poi = poi };
    }
}
