/*
 * Pairs an item id with an amount of that item.
 */
namespace DorleZa.Shared.Models.Items;

public class InventoryItemSpawnModel
{
    public string ItemId { get; set; } = null!;
    public int Amount { get; set; }
}
