/*
 * Slot updates for one inventory, plus a money value that may be null.
 */
namespace ObteRa.MessageModels.Inventories
{
    public struct InventoryListenerUpdate
    {
        public required Guid InventoryId;
        public NEWInventorySlotUpdate[] Updates;
        public ulong? Money;
    }
}
