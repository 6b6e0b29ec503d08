using Shared.Models.Auras;

namespace Shared.Models.DropTables;

/// <summary>
/// A drop table as the data files write it: a flat list of spawns. DropTableSystem.FromDropTableModel
/// turns it into independent drops and slotted drops.
/// </summary>
public class DropTableModel
{
    public List<DropTableItemSpawnModel> DropTableItemSpawns = [];
}

/// <summary>
/// One spawn of a drop table. Without a Slot it is rolled on its own at SpawnChance; with one it
/// competes with the other spawns of that slot.
/// </summary>
public class DropTableItemSpawnModel
{
    public string? ItemId;
    public string? DropTableId;
    public int MinAmount;
    public int MaxAmount;
    public float SpawnChance;
    public int? Slot;
    public string? ItemAuraId;
    public Dictionary<ItemAuraTier, List<string>>? PossibleItemAuras;
}
