/*
 * Holds an inventory's gold and its list of item id and amount entries, with a MaxSize constant of
 * 36.
 */
using System.Collections.Generic;

namespace DorleZa.Shared.Models.Items;

public class InventoryModel
{
    public const int MaxSize = 36;
    public int GoldAmount { get; set; }
    public List<InventoryItemSpawnModel> InventoryItemSpawns = new();
}
