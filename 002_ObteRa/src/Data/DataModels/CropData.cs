/*
 * Defines a crop: its growth times when dry or wet, its staged growth, what it spawns or turns
 * into on completion, where it may be planted and its harvest drop tables.
 */
using System.Numerics;
using Vector3 = System.Numerics.Vector3;
using Shared.Models;
using Shared.Models.DropTables;

namespace ObteRa.Data.DataModels;

public class CropData
{
    public string Id = string.Empty;
    public TimeSpan DryGrowthTime;
    public TimeSpan WetGrowthTime;

    public bool SpawnEntityOnComplete;
    public Guid SpawnedEntity;

    public bool CanPlantOnAnyKindOfDirt;

    public Vector3 EntitySpawnOffset;

    public WorldTile.StructureType? SetStructureTypeOnComplete;

    public List<string> AllowedBiomeCategories;

    public int StageCount;
    
    public DropTableSystem DropTable;
    public DropTableSystem WildDropTable;
    public bool AllowRepeatableHarvest;
    public required CropType CropType;
    /// <summary>
    /// Splits the dry growth time over the gaps between stages: 4 stages and 9 hours dry give 9 / 3
    /// = 3 hours per stage. One stage or fewer yields zero, which also avoids dividing by zero.
    /// </summary>
    public TimeSpan StageGrowthTime => StageCount <= 1 ? TimeSpan.Zero : DryGrowthTime / (StageCount - 1);
    public string DisplayId = string.Empty;
}
