/*
 * Models an inventory as a fixed array of slots, each holding an item instance or null. Alongside
 * the slots it keeps a parallel per-slot filter array, an inventory type, optional money and an
 * item flag filter. Placement checks run in two layers: the inventory-wide filter (type and flags)
 * and the per-slot filter (equipment types or exact item ids). AcceptsItem and AcceptsItemData
 * require both to pass. The other methods are read-only scans over the slots for counts, searches,
 * money totals and id-to-amount summaries, and no method here changes a slot.
 */
namespace Shared.Models.Items;

public class SharedInventoryModel
{
    /// <summary>
    /// A null entry is an empty slot. The slot count is the array length, which every scan below
    /// uses as its bound.
    /// </summary>
    public required ItemInstanceModel[] InventorySlots;
    /// <summary>
    /// SlotAcceptsItemData reads this array by slot index, in parallel with InventorySlots. A null
    /// array makes every slot accept any item.
    /// </summary>
    public required SlotsFilter[] SlotsFilter;
    public required InventoryType InventoryType;
    public required Guid Id;
    public string Name = string.Empty;

    /// <summary>
    /// When this is non-null, GetMoneyCount returns it directly. When it is null, money is counted
    /// from Money-flagged items in the slots.
    /// </summary>
    public required ulong? Money;
    public required bool Temporary;
    public required Guid? OwnerEntityId;
    /// <summary>
    /// None means there is no flag filter. Any other value admits only items that share at least
    /// one flag bit with it.
    /// </summary>
    public ItemFlag FilterItemFlags = ItemFlag.None;


    public bool IsLootOnly => InventoryType is InventoryType.LootOnly or InventoryType.TreasureLootOnly;

    public bool HasMoneyField()
    {
        return Money.HasValue;
    }

    /// <summary>
    /// Sums StackCount over the slots whose item data Id equals id, and the null-conditional skips
    /// empty slots. It matches Data.Id, while the base-id search and the amount summaries below
    /// match BaseDataId. Example: stacks of 3 and 2 with that id give 5.
    /// </summary>
    public int GetItemCount(string id)
    {
        int amount = 0;
        for (int i = 0; i < InventorySlots.Length; i++)
        {
            ItemInstanceModel? itemSlot = InventorySlots[i];
            if (itemSlot?.Data.Id == id)
            {
                amount += itemSlot.StackCount;
            }
        }

        return amount;
    }

    /// <summary>
    /// Returns true at the first null slot. An inventory with no slots returns false.
    /// </summary>
    public bool HasAnEmptySlot()
    {
        for (int i = 0; i < InventorySlots.Length; i++)
        {
            ItemInstanceModel? itemSlot = InventorySlots[i];
            if (itemSlot == null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when every slot is null, which includes an inventory with no slots at all.
    /// </summary>
    public bool IsEmpty()
    {
        for (int i = 0; i < InventorySlots.Length; i++)
        {
            ItemInstanceModel? itemSlot = InventorySlots[i];
            if (itemSlot != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Searches the slots in order for the instance Id, and the first match wins. When no slot
    /// holds that instance, slotIndex stays -1 and the result is false.
    /// </summary>
    public bool TryGetSlotIndex(Guid itemInstanceId, out int slotIndex)
    {
        slotIndex = -1;

        for (int i = 0; i < InventorySlots.Length; i++)
        {
            ItemInstanceModel? itemInstanceModel = InventorySlots[i];

            if (itemInstanceModel != null && itemInstanceModel.Id == itemInstanceId)
            {
                slotIndex = i;
                break;
            }
        }

        return slotIndex >= 0;
    }

    /// <summary>
    /// This is the inventory-wide gate. Loot-only inventories refuse every item, equipment
    /// inventories refuse any item without Equippable data, and Default and Trash go on to the flag
    /// test. Any other type throws. Example: with FilterItemFlags set to Money, an item whose Flags
    /// include Money passes, and an item sharing no bit fails.
    /// </summary>
    internal bool FilterAcceptsItemData(ItemData itemData)
    {
        switch (InventoryType)
        {
            case InventoryType.TreasureLootOnly:
            case InventoryType.LootOnly:
                return false;

            case InventoryType.Equipment:
            case InventoryType.SecondaryEquipment:
                if (itemData.Equippable == null)
                {
                    return false;
                }

                break;

            case InventoryType.Default:
            case InventoryType.Trash:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        if (FilterItemFlags == ItemFlag.None)
        {
            return true;
        }

        return (FilterItemFlags & itemData.Flags) != 0;
    }

    /// <summary>
    /// A null item stands for clearing a slot, and it is accepted without looking at the inventory
    /// type.
    /// </summary>
    public bool FilterAcceptsItem(ItemInstanceModel? item)
    {
        if (item == null)
        {
            return true;
        }

        return FilterAcceptsItemData(item.Data);
    }

    /// <summary>
    /// This is the per-slot gate, and it reads only the filter at slotIndex, which must be inside
    /// SlotsFilter or the lookup throws. Equipment filters go through EquipmentCheck, Dolium
    /// filters compare the item Id to one fixed string, None accepts any item, and an unlisted
    /// filter value throws.
    /// </summary>
    public bool SlotAcceptsItemData(ItemData item, int slotIndex)
    {
        if (SlotsFilter == null)
        {
            return true;
        }

        switch (SlotsFilter[slotIndex])
        {
            case Shared.Models.Items.SlotsFilter.Equipment_Helmet:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Helmet))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Armor:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Armor))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Boots:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Boots))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Weapon:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Weapon))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Offhand:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Offhand))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_LightSource:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.LightSource))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Trinket:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Trinket))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Back:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Back))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_LumberAxe:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.LumberAxe))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Pickaxe:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Pickaxe))
                {
                    break;
                }

                return false;

            case Shared.Models.Items.SlotsFilter.Equipment_Ammunition:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Ammunition))
                {
                    break;
                }

                return false;

            // Accepts a Weapon-type item through EquipmentCheck, or else any item whose weapon
            // class is SpellTome, whatever its EquipmentType. The second path skips the
            // ExtraEquipmentType scan in EquipmentCheck.
            case Shared.Models.Items.SlotsFilter.Equipment_Special_WeaponAndTome:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Weapon))
                {
                    break;
                }

                if (item.Equippable?.WeaponStats?.Class.Type == WeaponTypeEnum.SpellTome)
                {
                    break;
                }

                return false;

            // Follows the same pattern as the case above, with Crossbow as the extra weapon class.
            case Shared.Models.Items.SlotsFilter.Equipment_Special_WeaponAndCrossbow:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Weapon))
                {
                    break;
                }

                if (item.Equippable?.WeaponStats?.Class.Type == WeaponTypeEnum.Crossbow)
                {
                    break;
                }

                return false;

            // Combines the two rules above, accepting a Weapon, a SpellTome or a Crossbow.
            case Shared.Models.Items.SlotsFilter.Equipment_Special_WeaponTomeCrossbow:
                if (EquipmentCheck(item.Equippable?.EquipmentType, EquipmentType.Weapon))
                {
                    break;
                }

                if (item.Equippable?.WeaponStats?.Class.Type == WeaponTypeEnum.SpellTome)
                {
                    break;
                }

                if (item.Equippable?.WeaponStats?.Class.Type == WeaponTypeEnum.Crossbow)
                {
                    break;
                }

                return false;
            // Each Dolium filter matches one exact item Id, so an item with any other id is
            // refused.
            case Shared.Models.Items.SlotsFilter.Dolium_Pot:
                if (item.Id == "material:empty_pot")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.Dolium_Wheat:
                if (item.Id == "material:wheat")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.Dolium_OlivePaste:
                if (item.Id == "material:olive_paste")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.Dolium_GrapePaste:
                if (item.Id == "material:grape_paste")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.Dolium_Honey:
                if (item.Id == "food:honey")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.Dolium_Fish:
                if (item.Id == "food:fish")
                {
                    break;
                }

                return false;
            case Shared.Models.Items.SlotsFilter.None:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return true;
    }

    /// <summary>
    /// Passes only when the item's equipment type is set and equals the expected type. In Equipment
    /// and SecondaryEquipment inventories it also scans every slot, including the target slot. It
    /// refuses if any held item declares the expected type as its ExtraEquipmentType, so such an
    /// item keeps that slot type closed while it is in this inventory. Other listed types skip the
    /// scan, and an unlisted type throws.
    /// </summary>
    private bool EquipmentCheck(EquipmentType? equippableEquipmentType, EquipmentType expectedType)
    {
        if (equippableEquipmentType == null)
        {
            return false;
        }

        if (equippableEquipmentType != expectedType)
        {
            return false;
        }

        switch (InventoryType)
        {
            case InventoryType.Default:
            case InventoryType.TreasureLootOnly:
            case InventoryType.LootOnly:
            case InventoryType.Trash:
                return true;
            case InventoryType.Equipment:
            case InventoryType.SecondaryEquipment:
                foreach (ItemInstanceModel? slot in InventorySlots)
                {
                    if (slot?.Data.Equippable?.ExtraEquipmentType == expectedType)
                    {
                        return false;
                    }
                }

                return true;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// A null item is accepted, just as in FilterAcceptsItem.
    /// </summary>
    public bool SlotAcceptsItem(ItemInstanceModel? item, int slotIndex)
    {
        if (item == null)
        {
            return true;
        }

        return SlotAcceptsItemData(item.Data, slotIndex);
    }

    /// <summary>
    /// Both gates must pass. The inventory filter runs first, so a loot-only inventory refuses
    /// before any slot filter is read.
    /// </summary>
    public bool AcceptsItem(ItemInstanceModel? item, int slotIndex)
    {
        return FilterAcceptsItem(item) && SlotAcceptsItem(item, slotIndex);
    }

    /// <summary>
    /// Works like AcceptsItem but takes raw item data, so there is no shortcut for null.
    /// </summary>
    public bool AcceptsItemData(ItemData itemData, int slotIndex)
    {
        return FilterAcceptsItemData(itemData) && SlotAcceptsItemData(itemData, slotIndex);
    }

    /// <summary>
    ///     Search for an item in the inventory.
    /// </summary>
    /// <param name="baseId"></param>
    /// <param name="startFromBack">
    ///     if false the search will be done from the first inventory slot to the last,
    ///     otherwise the search will be done from the last to the first
    /// </param>
    /// <returns>the slotIndex to the first item with the corresponding baseId and the item instance. Otherwise, it returns -1 for the slotIndex and null for the item instance.</returns>
    public (int Index, ItemInstanceModel?) FindFirstSlotIndexWithBaseId(string baseId, bool startFromBack = false)
    {
        ItemInstanceModel? item;
        if (startFromBack)
        {
            for (int slotIndex = InventorySlots.Length - 1; slotIndex >= 0; slotIndex--)
            {
                item = InventorySlots[slotIndex];
                // Compares BaseDataId, not the Data.Id that GetItemCount uses.
                if (item != null && item.BaseDataId == baseId)
                {
                    return (slotIndex, item);
                }
            }
        }
        else
        {
            for (int slotIndex = 0; slotIndex < InventorySlots.Length; slotIndex++)
            {
                item = InventorySlots[slotIndex];
                if (item != null && item.BaseDataId == baseId)
                {
                    return (slotIndex, item);
                }
            }
        }

        return (-1, null);
    }

    /// <summary>
    ///     Search for a free slot in the inventory.
    /// </summary>
    /// <param name="startFromBack">
    ///     if false the search will be done from the first inventory slot to the last,
    ///     otherwise the search will be done from the last to the first
    /// </param>
    /// <returns>the slotIndex to a free slot. Otherwise, if none is found it returns -1.</returns>
    public int FindFirstEmptySlotIndex(bool startFromBack = false)
    {
        if (startFromBack)
        {
            for (int slotIndex = InventorySlots.Length - 1; slotIndex >= 0; slotIndex--)
            {
                if (InventorySlots[slotIndex] == null)
                {
                    return slotIndex;
                }
            }
        }
        else
        {
            for (int slotIndex = 0; slotIndex < InventorySlots.Length; slotIndex++)
            {
                if (InventorySlots[slotIndex] == null)
                {
                    return slotIndex;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Builds a debug dump with one line per field and one per slot. Empty slots print as [i][],
    /// and filled slots use the item's own ToString.
    /// </summary>
    public override string ToString()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine($"Id: {Id}");
        sb.AppendLine($"Name: {Name}");
        sb.AppendLine($"Filters: {FilterItemFlags}");
        sb.AppendLine($"Money: {Money}");
        sb.AppendLine($"InventoryType: {InventoryType}");
        sb.AppendLine($"Size: {InventorySlots.Length}");
        sb.AppendLine("Slots:");
        for (int i = 0; i < InventorySlots.Length; ++i)
        {
            ItemInstanceModel? slot = InventorySlots[i];
            if (slot == null)
            {
                sb.AppendLine($"[{i}][]");
                continue;
            }

            sb.AppendLine($"[{i}][{slot}]");
        }

        return sb.ToString();
    }

    /// <summary>
    /// A non-null Money field wins even when it is 0, and the slots are then not read. Otherwise
    /// each non-empty, Money-flagged stack adds its Tradable price times its count, and a missing
    /// Tradable counts as price 0. Example: with Money null, a stack of 12 items priced 5 gives 60.
    /// </summary>
    public ulong GetMoneyCount()
    {
        if (Money != null)
        {
            return Money.Value;
        }

        ulong money = 0;
        foreach (ItemInstanceModel? item in InventorySlots)
        {
            if (item == null || item.StackCount == 0 || !item.Data.Flags.HasFlag(ItemFlag.Money))
            {
                continue;
            }

            money += (item.Data.Tradable?.Price ?? 0) * (ulong)item.StackCount;
        }

        return money;
    }

    /// <summary>
    /// Built from ToItemAmountsDictionary, so it has one entry per distinct BaseDataId.
    /// </summary>
    public ItemAmount[] ToItemAmountsArray()
    {
        return ToItemAmountsDictionary()
            .Select(pair => new ItemAmount(pair.Key, pair.Value)).ToArray();
    }

    /// <summary>
    /// Groups stacks by BaseDataId and sums their counts, skipping empty slots. Example: slots A×3,
    /// empty, A×2 and B×1 give {A: 5, B: 1}.
    /// </summary>
    public Dictionary<string, int> ToItemAmountsDictionary()
    {
        Dictionary<string, int> items = new Dictionary<string, int>();
        foreach (ItemInstanceModel? item in InventorySlots)
        {
            if (item == null)
            {
                continue;
            }

            if (items.ContainsKey(item.BaseDataId))
            {
                items[item.BaseDataId] += item.StackCount;
            }
            else
            {
                items[item.BaseDataId] = item.StackCount;
            }
        }

        return items;
    }

    /// <summary>
    /// Only a Default inventory that has a Money field accepts money. The other listed types refuse
    /// it, and an unlisted type throws.
    /// </summary>
    public bool AcceptsMoney()
    {
        return InventoryType switch
        {
            InventoryType.Default => HasMoneyField(),
            InventoryType.Trash or InventoryType.Equipment or InventoryType.SecondaryEquipment
                or InventoryType.LootOnly or InventoryType.TreasureLootOnly => false,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
