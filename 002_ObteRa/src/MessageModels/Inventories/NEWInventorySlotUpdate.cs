using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

/// <summary>
/// What one slot of an inventory now holds (null when emptied); Highlight asks the client to mark
/// the slot, as for an item just put there.
/// </summary>
public struct NEWInventorySlotUpdate
{
    public int SlotIndex;
    public ItemInstanceModel? ItemInstance;
    public bool Highlight;
}
