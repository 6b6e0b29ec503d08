/*
 * Message data carrying exactly one inventory delta action.
 */
using Shared.Inventory.DeltaModels;

namespace ObteRa.MessageModels.Inventories;

public class InventoryApplyDeltaMessage
{
    public DeltaAction Action;
}
