using Shared.Text;

namespace Shared.Models.Items;

/// <summary>
/// Static definition of an item. The optional parts (Tradable, Equippable, Usable, Fuel,
/// CitizenConsumable) are null when the item has no such use.
/// </summary>
public class ItemData
{
    public required string Id;
    public StringId Name;
    public StringId Description;
    public string Icon = string.Empty;
    public int MaxStackSize = 1;
    public int Tier;
    public ItemFlag Flags;
    public TradableItem? Tradable;
    public EquippableItem? Equippable;
    public UsableItem? Usable;
    public FuelItem? Fuel;
    public CitizenConsumableItem? CitizenConsumable;
    public ItemWorshipData Worship;

    /// <summary>
    /// Copy that item auras may change without touching this definition: the equipment part and
    /// its stat bonuses are copied too.
    /// </summary>
    public ItemData Clone()
    {
        var copy = (ItemData)MemberwiseClone();
        if (Equippable != null)
        {
            copy.Equippable = Equippable.Clone();
        }

        return copy;
    }
}

public class TradableItem
{
    public ulong Price;
}

public class FuelItem
{
    /// <summary>
    /// Fuel given by one item.
    /// </summary>
    public float Amount;
}
