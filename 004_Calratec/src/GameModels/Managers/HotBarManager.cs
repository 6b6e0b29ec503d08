/*
 * Edits the local player's hot bar array in PlayerGameState and tells the UI which slots changed.
 * Slots store only an item's base data id, not the item instance. SwitchSlots swaps slot objects
 * by reference.
 */
using Calratec.Entities.PlayerState;
using Shared.Models.Player;
using Calratec.CalratecUI.Components.Holder;
using Shared.Models.Items;
using Calratec.CandideUI.Hotbar;
using Calratec.CandideUI;
using Calratec.CandideUI.Components.Holder;

namespace Calratec.GameModels.Managers;

public static class HotBarManager
{
    public static bool AssignSlot(CandideHotBarSlot targetHotBarSlot, ItemInstanceModel inventorySlot)
    {
        // Delegates to the index overload; its false result, for an index outside the hot bar,
        // passes straight through.
        if (!AssignSlot(targetHotBarSlot.SlotIndex, inventorySlot))
            return false;

        return true;
    }
        

    /// <summary>
    /// Assign a hot bar slot with an item.
    /// </summary>
    /// <param name="inventorySlot">If you pass a null, it'll clear the space</param>
    /// <returns></returns>
    public static bool AssignSlot(int index, ItemInstanceModel inventorySlot)
    {
        var hotBarSlots = PlayerGameState.HotBar;
        // An out-of-range index returns false before the UI is notified.
        if (index < 0 || index >= hotBarSlots.Length)
            return false;

        HotBarSlot hotBarSlot = hotBarSlots[index];

        // Cases: an empty slot with an item gets a new slot; a filled slot with null is cleared; a
        // filled slot with an item is rewritten in place. An empty slot with null changes nothing,
        // but still refreshes the UI and reports true.
        if (hotBarSlot == null && inventorySlot != null)
        {
            hotBarSlots[index] = new HotBarSlot(HotBarSlotType.Item, inventorySlot.BaseDataId);
        }
        else if (hotBarSlot != null)
        {
            if (inventorySlot == null)
            {
                hotBarSlots[index] = null;
            }
            else
            {
                hotBarSlot.Type = HotBarSlotType.Item;
                hotBarSlot.Id = inventorySlot.BaseDataId;
            }
        }
        PlayerUi.HotBarWindow?.UpdateSlotHasChanged(index);
        return true;
    }

    public static bool SwitchSlots(CandideHotBarSlot source, CandideHotBarSlot target)
    {
        // The same slot, by object or by index, counts as a successful no-op.
        if (source == target || source.SlotIndex == target.SlotIndex)
            return true;

        HotBarSlot[] hotBarSlots = PlayerGameState.HotBar;

        HotBarSlot sourceHotBarSlot = hotBarSlots[source.SlotIndex];
        HotBarSlot targetHotBarSlot = hotBarSlots[target.SlotIndex];

        hotBarSlots[target.SlotIndex] = sourceHotBarSlot;
        hotBarSlots[source.SlotIndex] = targetHotBarSlot;

        // Both UI slots are notified directly rather than through the hot bar window.
        source.SlotHasChanged();
        target.SlotHasChanged();
        return true;
    }
}
