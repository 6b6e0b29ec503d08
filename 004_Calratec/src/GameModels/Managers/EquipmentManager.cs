/*
 * Coordinates equipping, unequipping and weapon switching between a player's inventories, and
 * raises equipment-change notifications with their sounds. Each move first asks
 * ComplexInventoryDeltaEngine for a list of inventory actions. It then applies them locally
 * through InventoryApplyEngine and only then sends the same actions to the server, so a failed
 * local apply sends nothing. OnEquipmentInventorySynced compares each synced equipment inventory
 * with a stored snapshot of slot item ids and calls InvokeEquipmentsChanged only when something
 * differs. That call plays a sound and, unless IgnoreEvents is set, raises EquipmentsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.MessageModels.Equipment;
using ObteRa.MessageModels.Inventories;
using Calratec.CandideUI;
using Calratec.Inventory;
using Calratec.Multiplayer.Network;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Entity;
using Shared.Helpers;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;
using Shared.Models.Player;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Managers;

public static class EquipmentManager
{
    /// <summary>
    /// Raised by InvokeEquipmentsChanged; subscribers always get a non-null EquippedItems
    /// collection.
    /// </summary>
    public static event GameStateEquipmentsChanged EquipmentsChanged;
    public delegate void GameStateEquipmentsChanged(GameStateEquipmentsChangedArgs args);
    /// <summary>
    /// When true, InvokeEquipmentsChanged still plays its sound but does not raise
    /// EquipmentsChanged.
    /// </summary>
    public static bool IgnoreEvents;
        
    /// <summary>
    /// Snapshot of the item id in each equipment slot from the previous sync, with null for an
    /// empty slot; it is shared by every inventory passed to OnEquipmentInventorySynced.
    /// </summary>
    private static Guid?[] _lastInventoryModel;

    /// <summary>
    /// Invokes the equipment changed event
    /// </summary>
    /// <param name="equippedItems">Null if none equipped</param>
    public static void InvokeEquipmentsChanged(Guid id, SimpleInventory inventory,
        IReadOnlyCollection<ItemInstanceModel> equippedItems)
    {
        // A null collection means no sound at all; an empty one plays the general equip sound.
        if (equippedItems != null)
        {
            if (equippedItems.Count == 0)
                SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_equip_general");
            else
            {
                // Only the first item picks the sound, because both branches break: a main or
                // secondary weapon plays the weapon sound and anything else plays the armor sound.
                foreach (var e in equippedItems)
                {
                    if (e.Data.Equippable?.EquipmentType is EquipmentType.MainWeapon
                        or EquipmentType.SecondaryWeapon)
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_equip_weapon");
                        break;
                    }

                    SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_equip_armor");
                    break;
                }
            }
        }
            
        if (!IgnoreEvents)
        {
            // Null is replaced by an empty array so handlers never need a null check.
            EquipmentsChanged?.Invoke(new GameStateEquipmentsChangedArgs(id, inventory, equippedItems ?? Array.Empty<ItemInstanceModel>()));   
        }
    }
    public static void InvokeEquipmentsChanged(SimpleInventory inventory, IReadOnlyCollection<ItemInstanceModel> equippedItems)
    {
        InvokeEquipmentsChanged(inventory.Model.Id, inventory, equippedItems);
    }

    /// <summary>
    /// Equips the item in a source slot into the first equipment slot that accepts it, preferring
    /// empty slots. Bags are first tried as a plain loot move into the equipment inventory.
    /// </summary>
    public static bool TryEquip(Guid sourceInventoryId, int sourceSlotIndex, Guid equipmentInventoryId)
    {
        if (!GameState.TryGetActiveInventory(sourceInventoryId, out var sourceInventory))
        {
            return false;
        }

        if (!GameState.TryGetActiveInventory(equipmentInventoryId, out var equipmentInventory))
        {
            return false;
        }

        if (sourceInventory.Model.InventorySlots[sourceSlotIndex] is not { } source)
        {
            return false;
        }
            
        InventoryHelper.DebugAssertSourceItemEquippable(source);

        // For a bag, a successful loot finishes the equip here. ActionReplacedThatAlreadyModified
        // or NoMergeEmptySlots falls through to the normal slot search below, and any other result
        // fails.
        if (source.Data.Equippable?.EquipmentType == EquipmentType.Bag)
        {
            var lootItemResult = ComplexInventoryDeltaEngine.LootItem(
                sourceInventory.Model,
                sourceSlotIndex,
                equipmentInventory.Model,
                true);
                    
            if (lootItemResult.Result is InventoryResult.Success)
            {
                // The actions are applied locally before sending; if the local apply fails, the
                // server is never told.
                if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, lootItemResult.Actions))
                {
                    return false;
                }

                SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
                {
                    Actions = lootItemResult.Actions
                });
                return true;
            }
                
            if (lootItemResult.Result is not (InventoryResult.ActionReplacedThatAlreadyModified 
                or InventoryResult.NoMergeEmptySlots))
            {
                WarningHelper.Warning(
                    $"{nameof(TryEquip)}: Result was {lootItemResult}");
                return false;
            }
        }

        // Find a slot to equip to.
        if (!InventoryHelper.TryFindFirstSlotAcceptingItemData(equipmentInventory.Model, source.Data,
                prioritizeEmptySlot: true, out int firstEmpty))
        {
            return false;
        }

        // The first accepting slot is passed on as the target, so an occupied slot's item gets
        // swapped out by TryEquipAndSwapAction.
        if (TryEquipAndSwapAction(sourceInventoryId, sourceSlotIndex, equipmentInventoryId, firstEmpty))
        {
            return true;
        }

        WarningHelper.Warning("TryEquip: Failed TryEquipAndSwapAction");
        return false;
    }

    /// <summary>
    /// Moves an item between a source slot and a given equipment slot and handles three cases. An
    /// empty source slot means unequip into it. A trash source with sourceToEquipment false empties
    /// the trash and swaps in. Otherwise it equips, also reserving a slot for the item's extra
    /// equipment type when it has one.
    /// </summary>
    public static bool TryEquipAndSwapAction(Guid sourceInventoryId, int sourceSlotIndex, Guid equipmentInventoryId, int equipmentSlotIndex, bool sourceToEquipment = true)
    {
        if (!GameState.TryGetActiveInventory(sourceInventoryId, out var sourceInventory))
        {
            return false;
        }

        if (!GameState.TryGetActiveInventory(equipmentInventoryId, out var equipmentInventory))
        {
            return false;
        }

        // Both indices are bounds-checked here, so out-of-range slots return false instead of
        // throwing.
        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.Model.InventorySlots.Length)
        {
            return false;
        }
            
        if (equipmentSlotIndex < 0 || equipmentSlotIndex >= equipmentInventory.Model.InventorySlots.Length)
        {
            return false;
        }

        // If empty equip from equip inventory to main inventory (Unequip)
        if (sourceInventory.Model.InventorySlots[sourceSlotIndex] is not { } source)
        {
            // Unequipping needs an occupied equipment slot holding an equippable item; the plain
            // swap then moves it into the empty source slot.
            if (equipmentInventory.Model.InventorySlots[equipmentSlotIndex] is not { } dest)
            {
                return false;
            }

            if (dest.Data.Equippable == null)
            {
                WarningHelper.Warning("TryEquipAndSwapAction: Item in equipment is not equippable?");
                return false;               
            }
                

            return SimpleInventoryManager.ItemSwapAction(sourceInventoryId, sourceSlotIndex, equipmentInventoryId, equipmentSlotIndex);
        }
            
        // The null check always passes here, because the empty-source case has already returned.
        if (sourceInventory.Model.InventoryType == InventoryType.Trash
            && sourceInventory.Model.InventorySlots[sourceSlotIndex] != null
            && sourceToEquipment == false)   // Source is trash (Equip from trash to destination)
        {
            return SimpleInventoryManager.EmptyTrashAndSwapInItem(equipmentInventory, sourceInventory, equipmentSlotIndex, sourceSlotIndex);
        }
            
        InventoryHelper.DebugAssertSourceItemEquippable(source);
            
        int extraEquipmentIndex = -1;
        // Items with an ExtraEquipmentType need a second equipment slot of that type; if no such
        // slot exists the equip fails before any delta is computed.
        if (source.Data.Equippable?.ExtraEquipmentType != null)
        {
            var extraEquipmentType = source.Data.Equippable.ExtraEquipmentType.Value;
            if (!InventoryHelper.TryFindSlotMatchingEquipmentType(equipmentInventory.Model, extraEquipmentType, out extraEquipmentIndex))
            {
                WarningHelper.Warning(
                    $"{nameof(TryEquipAndSwapAction)}: Couldn't find slot for extra equipment type {extraEquipmentType}");
                return false;
            }
        }
        
        // -1 means no extra slot, so it is passed on as null.
        var result = ComplexInventoryDeltaEngine.Player_LootItemEquipment(
            sourceInventory.Model,
            sourceSlotIndex,
            equipmentInventory.Model,
            equipmentSlotIndex,
            extraEquipmentIndex < 0 ? null : extraEquipmentIndex);

        if (result.Result is not InventoryResult.Success)
        {
            WarningHelper.Warning(
                $"{nameof(TryEquipAndSwapAction)}: Failed to equip.");                

            return false;
        }

        if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, result.Actions))
        {
            return false;
        }

        // Sent only after a successful local apply, so client and server get the same action list.
        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
            Actions = result.Actions
        });
        return true;
    }

    /// <summary>
    /// Diffs the synced slots against the snapshot. For example, last [A, empty, B] and current [A,
    /// C, empty] give changedItems [C] and mark an unequip, so the event fires with [C]. Removals
    /// alone fire the event with an empty list, which plays the general sound.
    /// </summary>
    public static void OnEquipmentInventorySynced(SimpleInventory simpleInventory)
    {
        var changedItems = new List<ItemInstanceModel>();
        bool unequipedItem = false;
        
        // No diff runs on the first sync or after the slot count changes, so that sync only
        // records the snapshot and raises no event.
        if (_lastInventoryModel != null && _lastInventoryModel.Length == simpleInventory.Model.InventorySlots.Length)
        {
            for (int i = 0; i < simpleInventory.Model.InventorySlots.Length; i++)
            {
                ItemInstanceModel currentItem = simpleInventory.Model.InventorySlots[i];
                Guid? lastItemId = _lastInventoryModel[i];
                
                // New item added?
                if (currentItem != null && !lastItemId.HasValue)
                {
                    changedItems.Add(currentItem);
                }
                // Item removed?
                else if (currentItem == null && lastItemId.HasValue)
                {
                    // Mark that something was unequiped. Added below if no changed items.
                    unequipedItem = true;
                }
                // Different item?
                else if (currentItem != null || lastItemId.HasValue)
                {
                    // Both the current item and the last id are non-null here, since the branches
                    // above and this condition leave only that case. A replaced item counts as
                    // both a change and an unequip.
                    if (currentItem.Id != lastItemId.Value)
                    {
                        changedItems.Add(currentItem);
                        unequipedItem = true;
                    }
                }
            }
        }

        // Initialize last inventory model if needed
        if (_lastInventoryModel == null || _lastInventoryModel.Length != simpleInventory.Model.InventorySlots.Length)
        {
            // The array is reallocated only when its size no longer matches; otherwise it is
            // overwritten in place below.
            _lastInventoryModel = new Guid?[simpleInventory.Model.InventorySlots.Length];
        }
        
        // Always update the last inventory model
        for (int i = 0; i < simpleInventory.Model.InventorySlots.Length; i++)
        {
            _lastInventoryModel[i] = simpleInventory.Model.InventorySlots[i]?.Id;
        }

        // Only invoke if there are actual changes
        if (changedItems.Count == 0 && !unequipedItem)
        {
            return; // No changes detected
        }

        InvokeEquipmentsChanged(simpleInventory, changedItems);
    }

    /// <summary>
    /// Loots the item in an equipment slot into the target inventory. On success it plays the
    /// unequip sound for that slot's type and sends the actions to the server.
    /// </summary>
    public static bool TryUnequipItem(SimpleInventory equipmentInventory, SimpleInventory targetInventory,
        int equipmentSlotIndex)
    {
        var lootItemResult = ComplexInventoryDeltaEngine.LootItem(equipmentInventory.Model, equipmentSlotIndex,
            targetInventory.Model, false);
            
        if (lootItemResult.Result is not InventoryResult.Success)
        {
            // A full target gets a player-facing message; other failures only log a warning.
            if (lootItemResult.Result is InventoryResult.DisallowedFullTargetInventory)   // Not enough space for unequip
            {
                PlayerWarningMessage.Add(Shared.Text.StringDefinitions.GetString("Gui_Warning_InventoryFull"));
                return false;
            }
                
            WarningHelper.Warning(
                $"{nameof(TryUnequipItem)}: Result was {lootItemResult.Result}");
            return false;
        }

        if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, lootItemResult.Actions))
        {
            return false;
        }

        // The sound depends on the slot's equipment type from EquipmentSimpleInventoryHelper, not
        // on the item that was removed.
        PlayUnequipSound(EquipmentSimpleInventoryHelper.EquipmentSlotType[equipmentSlotIndex]);
            
        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
            Actions = lootItemResult.Actions
        });
        return true;
    }

    private static void PlayUnequipSound(EquipmentType equipmentType)
    {
        if (equipmentType == EquipmentType.MainWeapon || equipmentType == EquipmentType.SecondaryWeapon)
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_unequip_weapon");
        else
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_unequip_armor");
    }
    
    /// <summary>
    /// Writes a header with language, controller use, multiplayer and host status, then both
    /// inventories, to the given builder and reports the whole builder as an analytics error. Any
    /// text already in the builder is included.
    /// </summary>
    private static void AnalyticsPrintSourceAndTargetInventories(SharedInventoryModel sourceInventory, SharedInventoryModel targetInventory, System.Text.StringBuilder sb)
    {
        sb.AppendLine($@"AnalyticsPrintSourceAndTargetInventories()
Language: {Globals.LanguageCode}
Playing on controller: {CandideUiSystem.ControllerEnabled}
Multiplayer: {GameState.PlayerCharacters.Count > 1}
Is host: {LocalHostServerManager.StartedServer}");
        sb.AppendLine("SOURCE INVENTORY");
        sb.Append(sourceInventory);
        sb.AppendLine();
        sb.AppendLine("TARGET INVENTORY");
        sb.Append(targetInventory);
        
        AnalyticsManager.TrackError(sb.ToString());
    }

    /// <summary>
    /// Swaps the local player's main and secondary weapon slots with the matching slots of the
    /// secondary equipment inventory in one delta. It quietly stops if either inventory or any of
    /// the four slots cannot be found.
    /// </summary>
    public static void SwitchWeapons()
    {
        var character = GameState.LocalPlayer.Character;
        
        if (!GameState.TryGetActiveInventory(character.Character.CharacterInventoryModel.EquipmentInventoryId, out var playerEquipment))
        {
            return;
        }
        
        if (!GameState.TryGetActiveInventory(character.Character.CharacterInventoryModel.SecondaryEquipmentInventoryId, out var playerSecondaryEquipment))
        {
            return;
        }
        
        if (!InventoryHelper.TryFindSlotMatchingEquipmentType(playerEquipment.Model,
                EquipmentType.MainWeapon, out int playerEquipmentMainWeaponIndex))
        {
            return;
        }
        
        if (!InventoryHelper.TryFindSlotMatchingEquipmentType(playerEquipment.Model,
                EquipmentType.SecondaryWeapon, out int playerEquipmentSecondaryWeaponIndex))
        {
            return;
        }

        
        if (!InventoryHelper.TryFindSlotMatchingEquipmentType(playerSecondaryEquipment.Model,
                EquipmentType.MainWeapon, out int playerSecondaryEquipmentMainWeaponIndex))
        {
            return;
        }
        
        if (!InventoryHelper.TryFindSlotMatchingEquipmentType(playerSecondaryEquipment.Model,
                EquipmentType.SecondaryWeapon, out int playerSecondaryEquipmentSecondaryWeaponIndex))
        {
            return;
        }

        // When all four slots are empty there is nothing to swap, so no message is sent.
        if (playerEquipment.Model.InventorySlots[playerEquipmentMainWeaponIndex] == null
            && playerEquipment.Model.InventorySlots[playerEquipmentSecondaryWeaponIndex] == null
            && playerSecondaryEquipment.Model.InventorySlots[playerSecondaryEquipmentMainWeaponIndex] == null
            && playerSecondaryEquipment.Model.InventorySlots[playerSecondaryEquipmentSecondaryWeaponIndex] == null)
        {
            return;
        }

        // The two index arrays are paired by position: main weapon with main weapon, secondary
        // with secondary.
        var result = ComplexInventoryDeltaEngine.Equipment_SimultaneousSwap(
            playerEquipment.Model, playerSecondaryEquipment.Model,
            new int[2]{playerEquipmentMainWeaponIndex, playerEquipmentSecondaryWeaponIndex},
            new int[2]{playerSecondaryEquipmentMainWeaponIndex, playerSecondaryEquipmentSecondaryWeaponIndex});

        if (result.Result is not InventoryResult.Success)
        {
            WarningHelper.Warning($"{nameof(SwitchWeapons)}: Result was {result.Result}");
            return;
        }

        if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, result.Actions))
        {
            return;
        }

        // Unlike other moves, the actions go out as a SwitchWeapons message through
        // EquipmentService rather than as a plain inventory delta.
        EquipmentService.Send_SwitchWeapons(new SwitchWeaponsMessage() {Actions = result.Actions});
    }
}

/// <summary>
/// Payload of EquipmentsChanged. EquippedItems holds the items that are newly equipped; it can be
/// empty when items were only removed.
/// </summary>
public class GameStateEquipmentsChangedArgs
{
    public Guid InventoryId;
    public SimpleInventory Inventory;
    public IReadOnlyCollection<ItemInstanceModel> EquippedItems;

    public GameStateEquipmentsChangedArgs(Guid inventoryId, SimpleInventory inventory,
        IReadOnlyCollection<ItemInstanceModel> equippedItems)
    {
        InventoryId = inventoryId;
        Inventory = inventory;
        EquippedItems = equippedItems;
    }
}
