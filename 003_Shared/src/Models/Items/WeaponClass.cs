/*
 * Defines a fixed set of weapon classes, each pairing an optional localized name key and an
 * optional skill id with a WeaponTypeEnum value. The instances are static readonly struct values
 * whose fields are readonly, so none can be changed after creation. The inventory slot filters
 * tell classes apart by their Type.
 */
using Shared.Text;

namespace Shared.Models.Items;

public struct WeaponClass
{
    /// <summary>
    /// Undefined and Arrow carry neither a name nor a skill id.
    /// </summary>
    public static readonly WeaponClass Undefined = new(null, null, WeaponTypeEnum.Undefined);
    public static readonly WeaponClass Sword = new((StringId)"Equipment_WeaponClass_Sword", "skill:swords", WeaponTypeEnum.Sword);
    public static readonly WeaponClass Spear = new((StringId)"Equipment_WeaponClass_Spear", "skill:spears", WeaponTypeEnum.Spear);
    public static readonly WeaponClass Crossbow = new((StringId)"Equipment_WeaponClass_Crossbow", "skill:crossbows", WeaponTypeEnum.Crossbow);
    public static readonly WeaponClass Shield = new((StringId)"Equipment_WeaponClass_Shield", "skill:shields", WeaponTypeEnum.Shield);
    public static readonly WeaponClass Arrow = new(null, null, WeaponTypeEnum.Arrow);
    public static readonly WeaponClass SpellTome = new((StringId)"Equipment_WeaponClass_Scroll", "skill:tomes", WeaponTypeEnum.SpellTome);
    public static readonly WeaponClass Dagger = new((StringId)"Equipment_WeaponClass_Dagger", "skill:daggers", WeaponTypeEnum.Dagger);
    public static readonly WeaponClass Sledgehammer = new((StringId)"Equipment_WeaponClass_Sledgehammer", "skill:sledgehammers", WeaponTypeEnum.Sledgehammer);
    public static readonly WeaponClass Bow = new((StringId)"Equipment_WeaponClass_Bow", "skill:bows", WeaponTypeEnum.Bow);
    public static readonly WeaponClass Fists = new((StringId)"Equipment_WeaponClass_Fists", "skill:unarmed", WeaponTypeEnum.Unarmed);
    /// <summary>
    /// GrapplingHook has a name but no skill id, so code that reads SkillId must handle null here
    /// as well.
    /// </summary>
    public static readonly WeaponClass GrapplingHook = new((StringId)"Equipment_WeaponClass_GrapplingHook", null, WeaponTypeEnum.GrapplingHook);
    public static readonly WeaponClass Javelin = new((StringId)"Equipment_WeaponClass_Javelin", "skill:throwing", WeaponTypeEnum.Javelin);
    /// <summary>
    /// Quiver reuses the Javelin name key and the throwing skill, and only its Type differs.
    /// </summary>
    public static readonly WeaponClass Quiver = new((StringId)"Equipment_WeaponClass_Javelin", "skill:throwing", WeaponTypeEnum.Quiver);

    public readonly StringId? Name;
    public readonly string? SkillId;
    public readonly WeaponTypeEnum Type;

    /// <summary>
    /// The constructor only stores its arguments and checks nothing about how they relate.
    /// </summary>
    public WeaponClass(StringId? name, string? skillId, WeaponTypeEnum type)
    {
        Name = name;
        SkillId = skillId;
        Type = type;
    }
}
