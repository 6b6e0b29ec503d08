/*
 * Message data batching delta actions; the list starts empty, not null.
 */
using Shared.Inventory.DeltaModels;

namespace ObteRa.MessageModels.Inventories;

public class PlayerTrashItemAndApplyDeltaMessage
{
    public List<DeltaAction> DeltaActions = new();
}
