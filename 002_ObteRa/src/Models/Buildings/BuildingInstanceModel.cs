using Microsoft.Xna.Framework;
using Shared.Models.Buildings;

namespace ObteRa.Models.Buildings;

/// <summary>
/// A placed building as the server sends it. TileBounds is in tiles; the ids point at the
/// building's worlds, inventories, storages, slots and logistics connections.
/// </summary>
public class BuildingInstanceModel
{
    public Guid Id;
    public string BuildingDataId;
    public string BuildingTypeId;
    public string ConstructionId;
    public string? BiomeCategory;
    public Rectangle TileBounds;
    public Guid? TownId;

    public Guid ExteriorWorldId;
    public string ExteriorMapName;
    public Guid? InteriorWorldId;

    public Guid? StorageInventoryId;
    public Guid? OutputInventoryId;
    public Guid? ResourceStorageId;
    public Guid? OutputResourceStorageId;

    public List<Guid> CitizenSlots = new();
    public List<Guid> InputConnectionIds = new();
    public List<Guid> OutputConnectionIds = new();
    public BuildingLogisticsConfig? Input;
    public BuildingLogisticsConfig? Output;

    public float CalculatedAppeal;
    public Dictionary<string, string> Parameters = new();
}
