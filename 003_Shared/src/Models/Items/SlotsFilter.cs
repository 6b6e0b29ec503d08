/*
 * Lists the slot kinds an item can be limited to: None, equipment slots, three combined weapon
 * slots and dolium contents.
 */
namespace Shared.Models.Items;

public enum SlotsFilter
{
    /// <summary>
    /// Zero is also the value that an unset field of this type holds.
    /// </summary>
    None = 0,
    Equipment_Helmet = 1,
    Equipment_Armor = 2,
    Equipment_Boots = 3,
    Equipment_Weapon = 4,
    Equipment_Offhand = 5,
    Equipment_LightSource = 6,
    Equipment_Trinket = 7,
    Equipment_Back = 8,
    Equipment_LumberAxe = 9,
    Equipment_Pickaxe = 10,
    Equipment_Ammunition = 11,
    Equipment_Special_WeaponAndTome = 12,
    Equipment_Special_WeaponAndCrossbow = 13,
    Equipment_Special_WeaponTomeCrossbow = 14,
    Dolium_Pot = 15,
    Dolium_Wheat = 16,
    Dolium_OlivePaste = 17,
    Dolium_GrapePaste = 18,
    Dolium_Honey = 19,
    Dolium_Fish = 20
}
