using DorleZa.Shared.Serialization.Attributes;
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
    // Not sent: many instances share one definition, which a message writes once; an instance read
    // from a message or a save (no constructor run) builds it from BaseDataId and its auras.
    [Unmanaged] private ItemData? _data;
    public ItemData Data
    {
        get
        {
            if (_data == null) CalculateStats();
            return _data!;
        }
    }

    public string DataId => Data.Id;

    /// <summary>
    /// How the instance is used, when it can be: its data's usable part unless set; not sent, as the
    /// definition's part is shared.
    /// </summary>
    [Unmanaged] private UsableItem? _usableInfo;
    public UsableItem? UsableInfo { get => _usableInfo ?? Data.Usable; set => _usableInfo = value; }

    public bool CanUseItem() => Data.Usable != null;

    public ItemInstanceModel(string itemId) : this(ItemDataBase.GetItemDataOrMissing(itemId))
    {
        BaseDataId = itemId;
    }

    public ItemInstanceModel(ItemData data)
    {
        BaseDataId = data.Id;
        _data = data;
    }

    /// <summary>
    /// Rebuilds Data from the base definition and applies every aura to it in order.
    /// </summary>
    public void CalculateStats()
    {
        ItemData baseData = ItemDataBase.GetItemDataOrMissing(BaseDataId);
        if (Auras.Count == 0)
        {
            _data = baseData;
            return;
        }

        _data = baseData.Clone();
        foreach (var aura in Auras)
        {
            aura.HasAppliedOnce = false;
            aura.OnApply(_data);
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
    /// True when other can be stacked (at least partly) onto this item; remainingStackSize is how
    /// many of other's stack fit on this one.
    /// </summary>
    public bool CanStack(ItemInstanceModel other, out int remainingStackSize)
    {
        remainingStackSize = 0;
        if (other.Auras.Count > 0)
        {
            return false;
        }

        remainingStackSize = Math.Min(GetStackableAmount(other.Data), other.StackCount);
        return remainingStackSize > 0;
    }
}
