namespace Shared.Models.Items;

/// <summary>
/// Members have implicit values counting up from zero, so inserting or reordering shifts every
/// later kind.
/// </summary>
public enum WeaponTypeEnum
{
    Undefined, //0
    Sword, //1
    Spear, //2
    Crossbow, //3
    Shield, //4
    Arrow, //5
    SpellTome, //6
    Dagger, //7
    Sledgehammer, //8
    Bow, //9
    Unarmed, //10
    GrapplingHook, //11
    Javelin, //12
    Quiver, //13
    // The same values under the names that the client uses.
    SPEAR = Spear,
    Hammer = Sledgehammer,
    Tome = SpellTome,
    Arrows = Arrow,
    BowCone = Bow,
    JavelinThrower = Quiver,
    Staff = SpellTome,
    // The server's name for a kill whose weapon is not told.
    Melee = Undefined,
    // Values that only the client tells apart.
    Sling = 15
}
