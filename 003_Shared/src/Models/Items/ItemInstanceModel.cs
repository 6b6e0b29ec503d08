using Shared.Aura;
using Shared.Data;

namespace Shared.Models.Items;

/// <summary>
/// One item in the world or in an inventory slot. Data is the definition of BaseDataId with the
/// item's own auras applied (see CalculateStats); without auras it is the shared definition.
/// </summary>
public class ItemInstanceModel
{
    public Guid Id;
    public readonly string BaseDataId;
    public int StackCount = 1;
    public Guid? InventoryId;
    public readonly List<AbstractAura<ItemData>> Auras = new();
    public ItemData Data { get; private set; }

    public string DataId => Data.Id;

    /// <summary>
    /// How the instance is used, when it can be: its data's usable part, kept with the instance so
    /// that item updates carry it.
    /// </summary>
    public UsableItem? UsableInfo;

    public bool CanUseItem() => Data.Usable != null;

    public ItemInstanceModel(string itemId) : this(ItemDataBase.GetItemDataOrMissing(itemId))
    {
        BaseDataId = itemId;
    }

    public ItemInstanceModel(ItemData data)
    {
        BaseDataId = data.Id;
        Data = data;
        UsableInfo = data.Usable;
    }

    /// <summary>
    /// Rebuilds Data from the base definition and applies every aura to it in order.
    /// </summary>
    public void CalculateStats()
    {
        ItemData baseData = ItemDataBase.GetItemDataOrMissing(BaseDataId);
        if (Auras.Count == 0)
        {
            Data = baseData;
            return;
        }

        Data = baseData.Clone();
        foreach (var aura in Auras)
        {
            aura.HasAppliedOnce = false;
            aura.OnApply(Data);
        }
    }

    /// <summary>
    /// Room left on this stack for more of itemData, or 0 when it is another item or carries
    /// auras (items with auras never stack).
    /// </summary>
    public int GetStackableAmount(ItemData itemData)
    {
        if (BaseDataId != itemData.Id || Auras.Count > 0)
        {
            return 0;
        }

        return Math.Max(0, Data.MaxStackSize - StackCount);
    }

    /// <summary>
    /// True when some of amount more of itemData fit on this stack; remainingAmount is how many of
    /// them fit.
    /// </summary>
    public bool CanStack(ItemData itemData, int amount, out int remainingAmount)
    {
        remainingAmount = Math.Min(GetStackableAmount(itemData), amount);
        return remainingAmount > 0;
    }

    /// <summary>
    /// True when other can be stacked (at least partly) onto this item; remainingStackSize is the
    /// room left on this stack.
    /// </summary>
    public bool CanStack(ItemInstanceModel other, out int remainingStackSize)
    {
        remainingStackSize = 0;
        if (other.Auras.Count > 0)
        {
            return false;
        }

        remainingStackSize = GetStackableAmount(other.Data);
        return remainingStackSize > 0;
    }
}
