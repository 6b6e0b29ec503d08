

/*
 * Holds dropped items as tuples of item id, quantity and label.
 */
namespace Shared.Models.DropTables;

public struct DroppedGoods
{
    public (string ItemId, int Quantity, string Label)[] ItemAmounts;
}
