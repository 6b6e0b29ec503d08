using Shared.Constants;
using Shared.Models.Items;
using Shared.Text;

namespace ObteRa.Helpers;

/// <summary>
/// The layout of a character's equipment inventory: which kind of equipment each slot holds, in
/// the order of the shared standard equipment slot filters, with the icon and name shown for an
/// empty slot.
/// </summary>
public static class EquipmentSimpleInventoryHelper
{
    public static readonly EquipmentType[] EquipmentSlotType =
        SlotsFilters.StandardEquipmentsSlotsFilter.Select(EquipmentSlotsHelper.ToEquipmentType).ToArray();

    public static readonly int EquipmentSlotsCount = EquipmentSlotType.Length;

    public static readonly int[] AmmunitionSlots =
        Enumerable.Range(0, EquipmentSlotsCount).Where(i => EquipmentSlotType[i] == EquipmentType.Ammunition).ToArray();

    /// <summary>
    /// The first slot that holds the given kind, or -1 when there is none.
    /// </summary>
    public static int GetInventorySlotIndexForType(EquipmentType type) => Array.IndexOf(EquipmentSlotType, type);

    public static string GetIconForEquipmentIndex(int index) => EquipmentSlotsHelper.GetIcon(EquipmentSlotType[index]);

    public static string GetNameForEquipmentIndex(int index) => EquipmentSlotsHelper.GetName(EquipmentSlotType[index]);

    /// <summary>
    /// Checks only MainHand1 and then OffHand, in that order, so when both hold a weapon of this
    /// type the main hand item is returned.
    /// </summary>
    public static ItemInstanceModel? GetEquippedItemForWeaponType(ItemInstanceModel?[] slots, WeaponTypeEnum weaponType)
    {
        int mainHand = GetInventorySlotIndexForType(EquipmentType.MainHand1);
        if (mainHand >= 0 && mainHand < slots.Length) 
        {
            var item = slots[mainHand];
            if (item != null && item.Data.Equippable?.WeaponStats?.Class.Type == weaponType)
                return slots[mainHand];
        }
        int offHand = GetInventorySlotIndexForType(EquipmentType.OffHand);
        if (offHand >= 0 && offHand < slots.Length) 
        {
            var item = slots[offHand];
            if (item != null && item.Data.Equippable?.WeaponStats?.Class.Type == weaponType)
                return slots[offHand];
        }

        return null;
    }
}

/// <summary>
/// The layout of a character's second set of hands, swapped with the first: a weapon and an
/// off-hand slot.
/// </summary>
public static class SecondaryEquipmentSimpleInventoryHelper
{
    public static readonly EquipmentType[] SecondaryEquipmentSlotType =
        SlotsFilters.StandardSecondaryEquipmentsSlotsFilters.Select(EquipmentSlotsHelper.ToEquipmentType).ToArray();

    public static readonly int SecondaryEquipmentSlotsCount = SecondaryEquipmentSlotType.Length;

    public static int GetInventorySlotIndexForType(EquipmentType type) => Array.IndexOf(SecondaryEquipmentSlotType, type);

    public static string GetIconForEquipmentIndex(int index) => EquipmentSlotsHelper.GetIcon(SecondaryEquipmentSlotType[index]);

    public static string GetNameForEquipmentIndex(int index) => EquipmentSlotsHelper.GetName(SecondaryEquipmentSlotType[index]);
}

internal static class EquipmentSlotsHelper
{
    public static EquipmentType ToEquipmentType(SlotsFilter filter) => filter switch
    {
        SlotsFilter.Equipment_Helmet => EquipmentType.Helmet,
        SlotsFilter.Equipment_Armor => EquipmentType.Armor,
        SlotsFilter.Equipment_Boots => EquipmentType.Boots,
        SlotsFilter.Equipment_Weapon => EquipmentType.Weapon,
        SlotsFilter.Equipment_Offhand => EquipmentType.Offhand,
        SlotsFilter.Equipment_LightSource => EquipmentType.LightSource,
        SlotsFilter.Equipment_Trinket => EquipmentType.Trinket,
        SlotsFilter.Equipment_Back => EquipmentType.Back,
        SlotsFilter.Equipment_LumberAxe => EquipmentType.LumberAxe,
        SlotsFilter.Equipment_Pickaxe => EquipmentType.Pickaxe,
        SlotsFilter.Equipment_Ammunition => EquipmentType.Ammunition,
        _ => EquipmentType.Invalid,
    };

    /// <summary>
    /// The icon an empty slot of that kind shows.
    /// </summary>
    public static string GetIcon(EquipmentType type) => type switch
    {
        EquipmentType.Helmet => "ui:equipment_head",
        EquipmentType.Armor => "ui:equipment_chest",
        EquipmentType.Boots => "ui:equipment_legs",
        EquipmentType.Weapon => "ui:equipment_sword",
        EquipmentType.Offhand => "ui:equipment_shield",
        EquipmentType.LightSource => "ui:equipment_light_source",
        EquipmentType.Trinket => "ui:equipment_trinket",
        EquipmentType.Back => "ui:equipment_back",
        EquipmentType.LumberAxe => "ui:equipment_lumber_axe",
        EquipmentType.Pickaxe => "ui:equipment_pickaxe",
        EquipmentType.Ammunition => "ui:equipment_arrow",
        _ => "ui:lock",
    };

    /// <summary>
    /// The slot kind's translated name (key Equipment_Slot_ and the kind), or the kind itself
    /// when the key has no text.
    /// </summary>
    public static string GetName(EquipmentType type) =>
        StringDefinitions.TryGetString("Equipment_Slot_" + type, out string? name) ? name : type.ToString();
}
