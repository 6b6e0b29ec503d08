using Shared.Models.Items;
using System;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Player;
using Shared.Models.Stats;

namespace Shared.Inventory.DeltaModels
{
    /// <summary>
    /// Shared static helpers for checking whether items fit inventories and for choosing target
    /// slots; the only state is the BuildingChestOverrideFilter flag.
    /// </summary>
    public static class InventoryHelper
    {
        /// <summary>
        /// Only true locally when checking for building chest can hold the item that it otherwise shouldn't
        /// </summary>
        public static bool BuildingChestOverrideFilter = false;
        
        /// <summary>
        /// Checks if adding the item amount will fit the inventory
        /// </summary>
        public static bool CanAddItemAmount(SharedInventoryModel inventory, string itemId, int amount)
        {
            // An unknown item id yields null data, and then the answer is false instead of an
            // exception.
            ItemData itemData = ItemDataBase.GetItemDataOrNull(itemId);
            return itemData != null && CanAddItemAmount(inventory, itemData, amount);
        }

        /// <summary>
        /// Checks if adding the item amount will fit the inventory
        /// </summary>
        public static bool CanAddItemAmount(SharedInventoryModel inventory, ItemData itemData, int amount)
        {
            // This overload never accepts partial stacks, so it is true only when the whole amount
            // fits.
            return CanAddItemAmount(
                inventory,
                itemData,
                amount,
                false,
                out int _);
        }

        /// <summary>
        /// Checks if the given itemdata can fit inventory and returns the amount that can fit.
        /// If allowPartialStack is set to true, the amount returned is the amount that can fit.
        /// </summary>
        public static bool CanAddItemAmount(
            SharedInventoryModel inventory, 
            ItemData itemData,
            int amount,
            bool allowPartialStack,
            out int addableAmount)
        {
            // Money bypasses the slot and filter checks when the inventory has a money field, so
            // the whole amount is always reported as addable.
            if (inventory.HasMoneyField() && itemData.IsMoney())
            {
                // Instead of checking for the inventory field, checking of the item is money could also be done but the target inventory needs to be known for that
                addableAmount = amount;
                return true;
            }
            // The inventory-wide filter is skipped only while BuildingChestOverrideFilter is set;
            // slot filters below still apply.
            if (!BuildingChestOverrideFilter && !inventory.FilterAcceptsItemData(itemData))
            {
                addableAmount = 0;
                return false;
            }
            int maxStackSize = itemData.MaxStackSize;

            int total = 0;

            // Sums free capacity over every accepting slot. For example, with a max stack of 20,
            // one empty slot and one slot holding 15 of the same item, the total is 20 + 5 = 25.
            for (int i = 0; i < inventory.InventorySlots.Length; i++)
            {
                if (!inventory.SlotAcceptsItemData(itemData, i))
                    continue;
                
                ItemInstanceModel maybeItemInSlot = inventory.InventorySlots[i];
                if (maybeItemInSlot == null)
                {
                    //all the stack can fit as this slot is empty
                    total += maxStackSize;
                }
                else
                {
                    // A slot holding a different item is expected to contribute zero here.
                    total += maybeItemInSlot.GetStackableAmount(itemData);
                }
            }

            // addableAmount is the total free capacity, which can be larger than the requested
            // amount.
            addableAmount = total;

            // With partial stacks allowed, one free unit is enough to succeed.
            if (allowPartialStack)
                return total >= 1;

            return total >= amount;
        }

        public static bool CanAddItemInstance(
            SharedInventoryModel inventory,
            ItemInstanceModel item,
            bool allowPartialStack,
            out int addableAmount)
        {

            addableAmount = 0;
            // Checks the instance's whole StackCount against its data.
            return CanAddItemAmount(inventory, item.Data, item.StackCount, allowPartialStack, out addableAmount);
        }

        /// <summary>
        /// Same as CanAddItemAmount, but ignore the filter locally only (filter is respected on server)
        /// </summary>
        public static bool CanAddItemAmount_IgnoreFilter(
            SharedInventoryModel inventory,
            ItemData itemData,
            int amount,
            bool allowPartialStack,
            out int addableAmount)
        {
            // The flag is static and global, so a CanAddItemAmount call on another thread during
            // this window would also skip the filter.
            BuildingChestOverrideFilter = true;
            bool val = CanAddItemAmount(inventory, itemData, amount, allowPartialStack, out addableAmount);
            // Restores the flag so that later checks honour the filter again.
            BuildingChestOverrideFilter = false;
            return val;
        }
        /// <summary>
        /// Without prioritizeEmptySlot this returns the first accepting slot. With it, an empty
        /// accepting slot wins, and the first accepting occupied slot is kept only as a fallback.
        /// </summary>
        public static bool TryFindFirstSlotAcceptingItemData(SharedInventoryModel inventory, ItemData data, bool prioritizeEmptySlot, out int slotIndex)
        {
            slotIndex = -1;
            bool foundEmpty = false;
            for (int i = 0; i < inventory.InventorySlots.Length; i++)
            {
                if (!inventory.SlotAcceptsItemData(data, i))
                    continue;
                
                // An occupied slot is already held as the fallback, so only an empty slot can
                // replace it.
                if (prioritizeEmptySlot && slotIndex != -1 && !foundEmpty)
                {
                    //we can override the old one as it was not empty
                    if (inventory.InventorySlots[i] == null)
                    {
                        slotIndex = i;
                        return true;
                    }
                    continue;
                }
                
                slotIndex = i;
                foundEmpty = inventory.InventorySlots[i] == null;
                if (prioritizeEmptySlot && foundEmpty)
                    return true;
                if (!prioritizeEmptySlot)
                    return true;
            }

            // True when some accepting slot was found, even if it is occupied.
            return slotIndex != -1;
        }
        

        /// <summary>
        /// Returns the first slot whose filter matches the equipment type. If none matches, the
        /// result is false, but slotIndex is left at the last slot checked, not at -1.
        /// </summary>
        public static bool TryFindSlotMatchingEquipmentType(SharedInventoryModel inventory, EquipmentType type, out int slotIndex)
        {
            slotIndex = -1;
            
            // An inventory without slot filters never matches.
            if (inventory.SlotsFilter != null)
            {
                for (int i = 0; i < inventory.InventorySlots.Length; i++)
                {
                    bool isCorrectSlotFilter;
                    switch (inventory.SlotsFilter[i])
                    {
                        case SlotsFilter.None:
                            isCorrectSlotFilter = false;
                            break;
                        case SlotsFilter.Equipment_Helmet:
                            isCorrectSlotFilter = type == EquipmentType.Helmet;
                            break;
                        case SlotsFilter.Equipment_Armor:
                            isCorrectSlotFilter = type == EquipmentType.Armor;
                            break;
                        case SlotsFilter.Equipment_Boots:
                            isCorrectSlotFilter = type == EquipmentType.Boots;
                            break;
                        case SlotsFilter.Equipment_Offhand:
                            isCorrectSlotFilter = type == EquipmentType.Offhand;
                            break;
                        case SlotsFilter.Equipment_LightSource:
                            isCorrectSlotFilter = type == EquipmentType.LightSource;
                            break;
                        case SlotsFilter.Equipment_Trinket:
                            isCorrectSlotFilter = type == EquipmentType.Trinket;
                            break;
                        case SlotsFilter.Equipment_Back:
                            isCorrectSlotFilter = type == EquipmentType.Back;
                            break;
                        case SlotsFilter.Equipment_LumberAxe:
                            isCorrectSlotFilter = type == EquipmentType.LumberAxe;
                            break;
                        case SlotsFilter.Equipment_Pickaxe:
                            isCorrectSlotFilter = type == EquipmentType.Pickaxe;
                            break;
                        case SlotsFilter.Equipment_Ammunition:
                            isCorrectSlotFilter = type == EquipmentType.Ammunition;
                            break;

                        // The special main-hand filters set by
                        // SlotsFilterEquipment_SetSpecialPlayerFlags still count as plain weapon
                        // slots here.
                        case SlotsFilter.Equipment_Weapon:
                        case SlotsFilter.Equipment_Special_WeaponAndTome:
                        case SlotsFilter.Equipment_Special_WeaponAndCrossbow:
                        case SlotsFilter.Equipment_Special_WeaponTomeCrossbow:
                            isCorrectSlotFilter = type == EquipmentType.Weapon;
                            break;
                        
                        case SlotsFilter.Dolium_Pot:
                        case SlotsFilter.Dolium_Wheat:
                        case SlotsFilter.Dolium_OlivePaste:
                        case SlotsFilter.Dolium_GrapePaste:
                        case SlotsFilter.Dolium_Honey:
                            isCorrectSlotFilter = false;
                            break;
                        default:
                            // Any new SlotsFilter value must be added to this switch, or the
                            // lookup throws.
                            throw new ArgumentOutOfRangeException();
                    }
                    slotIndex = i;
                    if (isCorrectSlotFilter)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check the item has no extra equipment type (since that data should originate only from the base)
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void DebugAssertSourceItemEquippable(ItemInstanceModel item)
        {
            EquippableItem equippable = item.Data.Equippable;
            System.Diagnostics.Debug.Assert(equippable == null || !equippable.ExtraEquipmentType.HasValue,
                "New item duplicate " + item.DataId + " had extra type?");
        }
        
        /// <summary>
        /// Rewrites the main-hand filters (slot 3 of the equipment inventory and slot 0 of the
        /// secondary one) from the player flags. The flags are read directly because stats, which
        /// would apply them, are calculated after the inventory is applied. Returns false and
        /// changes nothing when either inventory has no slot filters.
        /// </summary>
        public static bool SlotsFilterEquipment_SetSpecialPlayerFlags(PlayerCharacterModel character, SharedInventoryModel equipmentInventory, SharedInventoryModel secondaryEquipmentInventory)
        {
            //hard code because ew. we need to know if the main hand is special, but it may not have been applied yet
            //it is applied in stats calculations which has to happen after inventory apply
            //the equipment inventories should be enough to have no extra paths

            if (equipmentInventory.SlotsFilter == null || secondaryEquipmentInventory.SlotsFilter == null)
                return false;

            // The combined tome-and-crossbow case has to be checked before either single flag, or
            // it would never be reached.
            if (PlayerFlagsHelper.HasFlag(character, "tome_equip_in_main_hand") &&
                PlayerFlagsHelper.HasFlag(character, "crossbow_equip_in_main_hand"))
            {
                equipmentInventory.SlotsFilter[3] = SlotsFilter.Equipment_Special_WeaponTomeCrossbow;
                secondaryEquipmentInventory.SlotsFilter[0] = SlotsFilter.Equipment_Special_WeaponTomeCrossbow;
            }
            else if (PlayerFlagsHelper.HasFlag(character, "tome_equip_in_main_hand"))
            {
                equipmentInventory.SlotsFilter[3] = SlotsFilter.Equipment_Special_WeaponAndTome;
                secondaryEquipmentInventory.SlotsFilter[0] = SlotsFilter.Equipment_Special_WeaponAndTome;
            }
            else if (PlayerFlagsHelper.HasFlag(character, "crossbow_equip_in_main_hand"))
            {
                equipmentInventory.SlotsFilter[3] = SlotsFilter.Equipment_Special_WeaponAndCrossbow;
                secondaryEquipmentInventory.SlotsFilter[0] = SlotsFilter.Equipment_Special_WeaponAndCrossbow;
            }
            else
            {
                equipmentInventory.SlotsFilter[3] = SlotsFilter.Equipment_Weapon;
                secondaryEquipmentInventory.SlotsFilter[0] = SlotsFilter.Equipment_Weapon;
            }
            return true;
        }

        /// <summary>
        ///  Get the ui icon for the slot (or null if none is set)
        /// </summary>
        public static string GetIconForSlotFilterAndType(SlotsFilter? slotFilter, InventoryType inventoryType)
        {
            // Inventory type overrides
            switch (inventoryType)
            {
                // The Trash inventory always shows the trash icon, whatever the slot filter.
                case InventoryType.Trash:
                    return "ui:filter_trash";
            }
            
            // Can also be null in regular slots
            if (!slotFilter.HasValue)
                return null;

            // This is for special indicator icons
            switch (slotFilter.Value)
            {
                // Pots
                case SlotsFilter.Dolium_Pot:
                    return "ui:filter_pot";
                
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// The flag value is capped at 6 extra slots; a missing flag falls back to 0.
        /// </summary>
        public static int GetBonusSlotsForCharacter(PlayerCharacterModel characterModel)
        {
            return 0 + Math.Min((int)PlayerFlagsHelper.GetFlagValue1(characterModel, "bag_space_increase_lvl1", 0), 6);
        }
    }
}
