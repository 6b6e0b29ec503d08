/*
 * Message data carrying inventory snapshots; the array starts empty, not null.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

public class PlayerInventoriesDesyncedMessage
{
    public SharedInventoryModel[] Inventories = [];
}
