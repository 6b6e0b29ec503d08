using ObteRa.ServerControllers;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

public static class EquipmentServerManager
{
    /// <summary>
    /// Puts arrows (an item instance) into the ammunition slots of the equipment, stacking on the
    /// arrows there; with allowPartialStack what does not fit stays on the instance.
    /// </summary>
    public static bool ArrowsWorldItem(ItemInstanceModel arrows, Guid equipmentInventoryId, bool allowPartialStack, HashSet<int> changedIndices)
    {
        return SimpleInventorySController.AddItemInstance(arrows, equipmentInventoryId, allowPartialStack, changedIndices, out _);
    }
}
