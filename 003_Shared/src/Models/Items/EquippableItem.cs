using Shared.Models.Stats;

namespace Shared.Models.Items;

/// <summary>
/// Equipment part of an item: its slot, optional weapon and shield stats and the stat bonuses it
/// gives while worn.
/// </summary>
public class EquippableItem
{
    public EquipmentType EquipmentType;
    /// <summary>
    /// Second slot type the item also fits, such as a weapon that can be held in the offhand.
    /// </summary>
    public EquipmentType? ExtraEquipmentType;
    public WeaponStats? WeaponStats;
    public ShieldStats? ShieldStats;
    public Dictionary<string, StatModificationData>? StatBonuses;
    public string? DisplayId;
    public string? EntityAuraId;
    public string[]? ExtraEntityAuraIds;
    public EquipmentMaterial Material;

    public EquippableItem Clone()
    {
        var copy = (EquippableItem)MemberwiseClone();
        if (StatBonuses != null)
        {
            copy.StatBonuses = new Dictionary<string, StatModificationData>(StatBonuses);
        }

        return copy;
    }
}
