using System;
using Calratec.GameModels.Models.Items;
using Calratec.Multiplayer.Models;
using ObteRa.MessageModels.Towns;
using Shared.Models.Items;

namespace Calratec.GameModels.Helpers;

public static class PlayerEquipmentHelper
{
    /// <summary>
    /// Scans every slot of the player's equipment inventory and returns the first item whose
    /// equipment type matches, so an item in a later slot of the same type is never returned. Null
    /// when the player or the inventory is unknown.
    /// </summary>
    public static ItemInstanceModel GetEquippedItemForType(int playerId, EquipmentType type) 
    {
        if (!GameState.PlayerCharacters.TryGetValue(playerId, out var state))
            return null;

        if (!GameState.TryGetActiveInventory(state.Character.CharacterInventoryModel.EquipmentInventoryId, out var sInventory))
            return null;

        foreach (var item in sInventory.Model.InventorySlots)
        {
            if (item == null || item.Data.Equippable == null || item.Data.Equippable.EquipmentType != type)
                continue;

            return item;
        }

        return null;
    }
    
    public static ItemInstanceModel GetEquippedItemFromSlot(int playerId, int itemSlot) 
    {
        if (!GameState.PlayerCharacters.TryGetValue(playerId, out var state))
            return null;

        if (!GameState.TryGetActiveInventory(state.Character.CharacterInventoryModel.EquipmentInventoryId, out var sInventory))
            return null;
    
        // A slot of -1 means no slot and gives null. Any other index is used unchecked, so it must
        // lie within the slot array.
        if (itemSlot == -1)
            return null;
    
        return sInventory.Model.InventorySlots[itemSlot];
    }
    
    /// <summary>
    /// Reads the local player's secondary equipment inventory, not the one in
    /// GameState.PlayerCharacters.
    /// </summary>
    public static ItemInstanceModel GetSecondaryMainHandWeapon() 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.SecondaryEquipmentInventoryId, out var sInventory))
            return null;
        
        // The secondary equipment inventory holds the main hand weapon in slot 0.
        return sInventory.Model.InventorySlots[0];
    }

    // For the left hand, because we put a bag in the right hand, this is the main hand weapon
    public static ItemInstanceModel GetMainHandWeapon() 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return null;
        
        // Main hand weapon slot of the primary equipment inventory; the same index 3 is the first
        // of the two slots checked by LocalPlayerHasWeaponOfType.
        return sInventory.Model.InventorySlots[3];
    }
    
    public static ItemInstanceModel GetSecondaryOffHandWeapon() 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.SecondaryEquipmentInventoryId, out var sInventory))
            return null;
        
        // The secondary equipment inventory holds the off hand weapon in slot 1.
        return sInventory.Model.InventorySlots[1];
    }
    
    public static ItemInstanceModel GetOffHandWeapon() 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return null;
        
        // Off hand weapon slot, index 4, the second slot checked by LocalPlayerHasWeaponOfType.
        return sInventory.Model.InventorySlots[4];
    }

    /// <summary>
    /// Shared buffer returned by GetEquippedTrinkets. Each call clears and refills it, so callers
    /// must copy the contents if they keep them past the next call.
    /// </summary>
    private static readonly ItemInstanceModel[] ReuseTrinketItems = new ItemInstanceModel[2];
    
    /// <summary>
    /// Only works for local player since that inventory isn't known to the client.
    /// </summary>
    public static ItemInstanceModel[] GetEquippedTrinkets() 
    {
        var state = GameState.LocalPlayer;

        // Returns a fresh empty array, not the shared buffer, so callers must handle both length 0
        // and length 2.
        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return [];
        
        // Clearing first keeps a trinket from an earlier call from staying in a slot that is now
        // empty.
        Array.Clear(ReuseTrinketItems);
        
        int startingEquipmentSlotType =
            ObteRa.Helpers.EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(
                EquipmentType.Trinket1);
        
        // The two trinket slots are taken to be next to each other, starting at the Trinket1 slot
        // index.
        for (int i = 0; i < 2; i++) 
        {
            var item = sInventory.Model.InventorySlots[startingEquipmentSlotType + i];
            if (item == null || item.Data.Equippable == null)
                continue;

            ReuseTrinketItems[i] = item;
        }

        return ReuseTrinketItems;
    }
    
    /// <summary>
    /// The weapon type of the ammunition that a weapon of this type shoots: a bow and a crossbow
    /// shoot arrows (WeaponClass.Arrow, the data's ammunition); any other type is its own.
    /// </summary>
    public static WeaponTypeEnum AmmoTypeFor(WeaponTypeEnum weaponType) =>
        weaponType is WeaponTypeEnum.Bow or WeaponTypeEnum.Crossbow ? WeaponTypeEnum.Arrow : weaponType;

    /// <summary>
    /// Does the local player have any available ammo in any ammo slot for a specific weapon type
    /// </summary>
    public static bool LocalPlayerHasAmmoOfType(WeaponTypeEnum weaponType, int amountToExpend = 1) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return false;
        
        // The four ammo slots start at index 11.
        for (int i = 0; i < 4; i++)
        {
            var item = sInventory.Model.InventorySlots[11 + i];
            if (item == null || item.Data.Equippable == null || 
                item.Data.Equippable.WeaponStats == null || item.Data.Equippable.WeaponStats.Class.Type != AmmoTypeFor(weaponType))
                continue;

            // Empty stacks are skipped so that a zero or negative count never adds to the
            // remaining amount.
            if (item.StackCount <= 0)
                continue;
            
            amountToExpend -= item.StackCount;
            if (amountToExpend <= 0)
                return true;
        }

        return false;
    }
    
    public static bool LocalPlayerHasWeaponOfType(WeaponTypeEnum weaponType) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return false;
        
        // Primary and secondary weapon slots are index 3 and 4.
        for (int i = 0; i < 2; i++)
        {
            var item = sInventory.Model.InventorySlots[3 + i];
            if (item == null || item.Data.Equippable == null ||
               item.Data.Equippable.WeaponStats == null || item.Data.Equippable.WeaponStats.Class.Type != weaponType)
                continue;
            
            if (item.StackCount <= 0)
                continue;

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Index of the first ammo slot holding ammo for a specific weapon type, or -1
    /// </summary>
    public static int GetFirstLocalPlayerAmmoSlot(WeaponTypeEnum weaponType) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return -1;
        

        for (int i = 0; i < 4; i++)
        {
            var item = sInventory.Model.InventorySlots[11 + i];
            if (item == null || item.Data.Equippable == null || item.Data.Equippable.WeaponStats == null || item.Data.Equippable.WeaponStats.Class.Type != AmmoTypeFor(weaponType))
                continue;

            // Returns the absolute inventory index (11 to 14), not the position within the ammo
            // slots.
            return 11 + i;
        }

        return -1;
    }
    
    /// <summary>
    /// The first ammo item in the ammo slots for a specific weapon type, or null
    /// </summary>
    public static ItemInstanceModel GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum weaponType) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return null;
        
        for (int i = 0; i < 4; i++)
        {
            var item = sInventory.Model.InventorySlots[11 + i];
            if (item == null || item.Data.Equippable == null || item.Data.Equippable.WeaponStats == null || item.Data.Equippable.WeaponStats.Class.Type != AmmoTypeFor(weaponType))
                continue;

            return item;
        }

        return null;
    }

        
    public static ItemInstanceModel GetEquippedItemForType(EquipmentType type) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return null;
        
        //if there's multiple equipment that fits a slot, this will return the first occurrence

        foreach (var item in sInventory.Model.InventorySlots)
        {
            if (item == null || item.Data.Equippable == null || item.Data.Equippable.EquipmentType != type)
                continue;

            return item;
        }

        return null;
    }

    // Weapons go into a dedicated weapon slot
    public static ItemInstanceModel GetEquippedItemForTypeSlot(EquipmentType type) 
    {
        var state = GameState.LocalPlayer;

        if (!GameState.TryGetActiveInventory(state.Inventory.EquipmentInventoryId, out var sInventory))
            return null;
        
        // The slot index comes from the shared server helper, so client and server agree on the
        // layout. It is range-checked because a type may have no slot (negative index).
        int itemIndex = ObteRa.Helpers.EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(type);

        if (itemIndex < 0 || itemIndex >= sInventory.Model.InventorySlots.Length)
            return null;
        
        return sInventory.Model.InventorySlots[itemIndex];
    }
    
    // Weapons go into a dedicated weapon slot
    public static ItemInstanceModel GetEquippedItemForTypeSlot(int playerId, EquipmentType type) 
    {
        if (!GameState.PlayerCharacters.TryGetValue(playerId, out var state))
            return null;

        if (!GameState.TryGetActiveInventory(state.Character.CharacterInventoryModel.EquipmentInventoryId, out var sInventory))
            return null;
        
        int itemIndex = ObteRa.Helpers.EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(type);

        if (itemIndex < 0 || itemIndex >= sInventory.Model.InventorySlots.Length)
            return null;
        
        return sInventory.Model.InventorySlots[itemIndex];
    }

    public static ItemInstanceModel GetEquippedItemForWeaponType(Guid equipmentInventoryId, WeaponTypeEnum weaponType) 
    {
        if (!GameState.TryGetActiveInventory(equipmentInventoryId, out var sInventory))
            return null;

        return ObteRa.Helpers.EquipmentSimpleInventoryHelper.GetEquippedItemForWeaponType(sInventory.Model.InventorySlots, weaponType);
    }
}
