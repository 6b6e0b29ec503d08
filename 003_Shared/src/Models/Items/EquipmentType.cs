namespace Shared.Models.Items;

/// <summary>
/// Values 5 and 8 are unused; explicit numbers keep stored values stable.
/// </summary>
public enum EquipmentType
{
    Invalid,
    Helmet,
    Armor,
    Boots,
    Trinket,
    Weapon = 6,
    Offhand,
    LightSource = 9,
    LumberAxe,
    Pickaxe,
    FishingRod,
    Ammunition,
    Back,

    // The same kinds under the names that the item tables use.
    Axe = LumberAxe,
    Shovel = Pickaxe,
    QuiverAmmo = Ammunition,
    AmmoBox = Ammunition,
    // The same values under the names that the client uses.
    RightHand = Weapon,
    // Values that only the client tells apart.
    GrapplingHook = 15,
    Ammo = Ammunition,
    Arrow = Ammunition,
    MainHand = Weapon,
    MainHand1 = Weapon,
    MainWeapon = Weapon,
    MeleeWeapon = Weapon,
    RangedWeapon = Weapon,
    MagicalWeapon = Weapon,
    OffHand = Offhand,
    LeftHand = Offhand,
    SecondaryWeapon = Offhand,
    Shirt = Armor,
    Pants = Boots,
    Trinket1 = Trinket,
    Bag = Back,
    Mattock = Pickaxe,
    Hoe = Pickaxe,
    Drill = Pickaxe,
}
