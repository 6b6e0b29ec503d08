/*
 * Holds one possible drop entry: its chance, a stack amount range, an item id, another drop table
 * id, an item aura id and a map from aura tier to candidate aura ids. The constructor only copies
 * its arguments and checks none of them. Its parameter order puts maxAmount before minAmount, so
 * callers must pass them in that order.
 */
using Shared.Models.Auras;

namespace Shared.Models.DropTables;

public class ItemDrop
{
    public float Chance;
    public int MaxAmount;
    public int MinAmount;
    public string? ItemId;
    public string? DropTableId;
    public string? ItemAuraId;
    public Dictionary<ItemAuraTier, List<string>>? PossibleItemAuras;

    public ItemDrop(float chance, int maxAmount, int minAmount, string? itemId, string? dropTableId,
        Dictionary<ItemAuraTier, List<string>>? possibleItemAuras, string? itemAuraId)
    {
        Chance = chance;
        MaxAmount = maxAmount;
        MinAmount = minAmount;
        ItemId = itemId;
        DropTableId = dropTableId;
        PossibleItemAuras = possibleItemAuras;
        ItemAuraId = itemAuraId;
    }
}
