/*
 * Computes a sorted order for the slots of an unfiltered Own inventory and expresses it as a list
 * of slot-swap actions, without moving anything itself. Each slot is captured as an ItemSlotData
 * snapshot and the snapshots are sorted with ItemSlotComparer. The swaps are then replayed against
 * a second array that tracks where each snapshot currently sits, so every emitted swap is valid at
 * the moment it is applied in list order.
 */
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;

namespace Shared.Inventory;

public static class InventorySortHelper
{
    /// <summary>
    /// Snapshot of one slot's sort keys. A null Id marks an empty slot.
    /// </summary>
    private class ItemSlotData
    {
        public required Guid? Id;
        public EquipmentType? EquipmentType;
        public ItemFlag Flags;
        public UInt64? Price;
        public int StackCount;

        /// <summary>
        /// Represents the original position
        /// </summary>
        public required int OriginalIndex;
    }

    private class ItemSlotComparer : IComparer<ItemSlotData>
    {
        /// <summary>
        /// Empty slots sort last. Equipment comes before non-equipment and is ordered by
        /// GetEquipmentPriority. After that come flag priority, price and stack size in descending
        /// order, and finally the original slot. The last key gives distinct slots a strict order,
        /// even though Array.Sort is not stable.
        /// </summary>
        public int Compare(ItemSlotData? a, ItemSlotData? b)
        {
            if (a.Id == null && b.Id != null) return 1;
            if (a.Id != null && b.Id == null) return -1;
            if (a.Id == null && b.Id == null) return 0;
            if (a.EquipmentType == null && b.EquipmentType != null) return 1;
            if (a.EquipmentType != null && b.EquipmentType == null) return -1;

            if (a.EquipmentType != b.EquipmentType)
            {
                int equipmentPriorityComparison = GetEquipmentPriority(a.EquipmentType)
                    .CompareTo(GetEquipmentPriority(b.EquipmentType));

                if (equipmentPriorityComparison != 0) return equipmentPriorityComparison;
            }

            // Tier 2: Items with Flags
            int aFlagPriority = GetFlagPriority(a.Flags);
            int bFlagPriority = GetFlagPriority(b.Flags);

            if (aFlagPriority != bFlagPriority)
                return aFlagPriority.CompareTo(bFlagPriority);

            // Tier 3: Tradable Price
            int priceComparison = (b.Price ?? 0).CompareTo(a.Price ?? 0); // Descending order
            if (priceComparison != 0) return priceComparison;

            // Tier 4: StackCount
            int stackCountComparison = b.StackCount.CompareTo(a.StackCount);
            if (stackCountComparison != 0) return stackCountComparison;

            // Tier 5: Original Index
            return a.OriginalIndex.CompareTo(b.OriginalIndex);
        }

        /// <summary>
        /// The first matching flag in this order wins, so an item flagged both Food and Money ranks
        /// as Food. Unflagged items (7) sort after Money and before Quest.
        /// </summary>
        private static int GetFlagPriority(ItemFlag flags)
        {
            if (flags.HasFlag(ItemFlag.Food)) return 1;
            if (flags.HasFlag(ItemFlag.Seed)) return 2;
            if (flags.HasFlag(ItemFlag.Material)) return 3;
            if (flags.HasFlag(ItemFlag.Millable)) return 4;
            if (flags.HasFlag(ItemFlag.Ammunition)) return 5;
            if (flags.HasFlag(ItemFlag.Money)) return 6;
            if (flags.HasFlag(ItemFlag.Quest)) return 8;
            return 7; // No flags or unknown flags
        }

        /// <summary>
        /// An equipment type outside this list throws, which aborts the whole sort.
        /// </summary>
        private static int GetEquipmentPriority(EquipmentType? type)
        {
            return type switch
            {
                EquipmentType.Weapon => 1,
                EquipmentType.Offhand => 2,
                EquipmentType.Pickaxe => 3,
                EquipmentType.LumberAxe => 4,
                EquipmentType.FishingRod => 5,
                EquipmentType.Helmet => 6,
                EquipmentType.Armor => 7,
                EquipmentType.Boots => 8,
                EquipmentType.Back => 9,
                EquipmentType.LightSource => 10,
                EquipmentType.Trinket => 11,
                EquipmentType.Ammunition => 12,
                EquipmentType.Invalid => 13,
                null => 14,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
    }


    /// <summary>
    /// Returns null for inventories that have a slots filter or are not Own, so no sort is offered
    /// for them.
    /// </summary>
    public static List<DeltaAction>? SortInventory(SharedInventoryModel inventory)
    {
        if (inventory.SlotsFilter != null || inventory.InventoryType != InventoryType.Own)
        {
            return null;
        }

        // Step 1: Gather sortable data
        var sortableData = new ItemSlotData[inventory.InventorySlots.Length];
        var originalData = new ItemSlotData[inventory.InventorySlots.Length];

        for (int i = 0; i < inventory.InventorySlots.Length; i++)
        {
            var item = inventory.InventorySlots[i];
            var data = item == null
                    ? new ItemSlotData { Id = null, OriginalIndex = i } // Null item
                    : new ItemSlotData
                    {
                        Id = item.Id,
                        OriginalIndex = i,
                        Flags = item.Data.Flags,
                        EquipmentType = item.Data.Equippable?.EquipmentType,
                        StackCount = item.StackCount,
                        Price = item.Data.Tradable?.Price,
                    }
                ;

            sortableData[i] = data;
            // Both arrays hold the same object references. Array.IndexOf finds a snapshot by
            // reference, because ItemSlotData does not override Equals.
            originalData[i] = data; // Keep a copy of the original data for tracking positions
        }

        // Step 2: Sort using priority comparer
        Array.Sort(sortableData, new ItemSlotComparer());

        // Step 3: Produce swap actions with updated positions
        var sortActions = new List<DeltaAction>();

        // Works like a selection sort: each step brings the snapshot that belongs at i into place
        // with one swap, so there are at most n-1 swaps. For example, with [A, empty, B] sorting
        // to [B, A, empty], the steps are swap(2,0) giving [B, empty, A], then swap(2,1) giving
        // [B, A, empty].
        for (int i = 0; i < sortableData.Length; i++)
        {
            var sortedItemData = sortableData[i];

            // Find the original position of the sorted item
            int originalIndex = Array.IndexOf(originalData, sortedItemData);

            if (originalIndex != i && originalIndex != -1)
            {
                // Check for valid items to avoid swapping None with None
                var currentItemData = originalData[i];
                // Two empty slots swapping would change nothing visible, so no action is emitted,
                // but the tracking swap below still runs to keep positions correct.
                if (sortedItemData.Id.HasValue || currentItemData.Id.HasValue)
                {
                    // Create the swap action
                    sortActions.Add(DeltaAction.SwapItemPositions(inventory, originalIndex, inventory, i));
                }

                // Update originalData to reflect the swap
                (originalData[i], originalData[originalIndex]) = (originalData[originalIndex], originalData[i]);
            }
        }

        return sortActions;
    }
}
