using Shared.Combat;
using Shared.Helpers;

namespace Shared.Models.Spells;

public class AttackSpellArgs
{
    public DamageTypesArray BaseMinDamage;
    public DamageTypesArray BaseMaxDamage;
    public required float DamageMultiplier;
    public float AttackTypeBonusScale = 1f;
    public AttackType AttackType;
    public DamageVfxType? DamageVfx;
    public DamageVfxModifier DamageVfxModifier;
    public float BaseKnockback;
    public bool CanKnockback;
    public float StunPower;
    public bool CanCrit;
    public int MaxTargets;
    /// <summary>
    /// Skill used to use for damage calculation and experience
    /// </summary>
    public string SkillTypeBonusDamage;
    /// <summary>
    /// If set to true, the <see cref="Shared.Aura.Spell.Damage"/> method will not use the
    /// <see cref="Shared.Models.Stats.EntityStats.DoResistCalculations_Destructive"/> method
    /// And will just use the raw damage amounts
    /// </summary>
    public bool SkipEntityStats;
    /// <summary>
    /// Percentage of the target's armor that is ignored, 0 == 0%, 1 == 100%
    /// </summary>
    public float ArmorPiercing;
}
