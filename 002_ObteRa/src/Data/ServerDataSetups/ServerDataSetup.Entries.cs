using Shared.Models.Auras;
using Shared.Models.DropTables;

namespace ObteRa.Data.ServerDataSetups;

/// <summary>
/// The entries the drop tables are written with. Without a slot an entry is rolled on its own;
/// with one it competes with the other entries of that slot. Chances are in percent, and an entry
/// given only its id drops once at 100.
/// </summary>
public partial class ServerDataSetup
{
    private static DropTableItemSpawnModel Item(string itemId, float chance = 100, int minAmount = 1, int maxAmount = 1,
        string? itemAuraId = null, Dictionary<ItemAuraTier, List<string>>? possibleItemAuras = null)
    {
        return new DropTableItemSpawnModel
        {
            ItemId = itemId, SpawnChance = chance, MinAmount = minAmount, MaxAmount = maxAmount,
            ItemAuraId = itemAuraId, PossibleItemAuras = possibleItemAuras,
        };
    }

    /// <summary>
    /// An item that drops with a fixed aura, or with one drawn per tier from the possible auras.
    /// </summary>
    private static DropTableItemSpawnModel Item(string itemId, float chance, string? itemAuraId, Dictionary<ItemAuraTier, List<string>>? possibleItemAuras = null)
    {
        return Item(itemId, chance, 1, 1, itemAuraId, possibleItemAuras);
    }

    private static DropTableItemSpawnModel Slotted(string itemId, int slot = 1, float chance = 100, int minAmount = 1, int maxAmount = 1,
        string? itemAuraId = null, Dictionary<ItemAuraTier, List<string>>? possibleItemAuras = null)
    {
        var entry = Item(itemId, chance, minAmount, maxAmount, itemAuraId, possibleItemAuras);
        entry.Slot = slot;
        return entry;
    }

    private static DropTableItemSpawnModel Slotted(string itemId, int slot, float chance, string? itemAuraId, Dictionary<ItemAuraTier, List<string>>? possibleItemAuras = null)
    {
        return Slotted(itemId, slot, chance, 1, 1, itemAuraId, possibleItemAuras);
    }

    /// <summary>
    /// Another drop table, rolled as a part of this one; the entry itself drops no item ("(empty)").
    /// </summary>
    private static DropTableItemSpawnModel Droptable(string dropTableId, float chance = 100, int minAmount = 1, int maxAmount = 1)
    {
        return new DropTableItemSpawnModel { ItemId = "(empty)", DropTableId = dropTableId, SpawnChance = chance, MinAmount = minAmount, MaxAmount = maxAmount };
    }

    private static DropTableItemSpawnModel DroptableSlotted(string dropTableId, int slot = 1, float chance = 100, int minAmount = 1, int maxAmount = 1)
    {
        var entry = Droptable(dropTableId, chance, minAmount, maxAmount);
        entry.Slot = slot;
        return entry;
    }
}
