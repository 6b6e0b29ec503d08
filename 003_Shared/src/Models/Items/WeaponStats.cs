using Shared.Combat;

namespace Shared.Models.Items;

public class WeaponStats
{
    public WeaponClass Class;
    /// <summary>
    /// Seconds between two attacks.
    /// </summary>
    public float SwingTimer;
    public DamageTypeRanges DamageRanges = new();
    public float BaseKnockback;
    public float BaseAttackRange;
    public float EnergyCost;
    public float SpecialEnergyCost;
    public float StunPower;
    /// <summary>
    /// Speed factor applied to the holder while using the weapon.
    /// </summary>
    public float MovementFactor = 1f;
    public DamageVfxModifier DamageVfxModifier;
    public SpellTomeArgs? SpellTomeArgs;
    public CastSpellTomeArgs? CastSpellTomeArgs;
}

public class ShieldStats
{
    public float BlockStrength;
    public float BlockArcSize;
    public float StrongBlockArcSize;
    public float EnterCost;
}

/// <summary>
/// Spells of a tome: SpellId on a quick use, ChargedSpellId once held for ChargeTime seconds.
/// </summary>
public class SpellTomeArgs
{
    public string? SpellId;
    public Aura.Args.Target Target;
    public string? ChargedSpellId;
    public Aura.Args.Target ChargedTarget;
    public float ChargeTime;
}

/// <summary>
/// Lowest and highest damage of each type; a hit rolls between them.
/// </summary>
public class DamageTypeRanges
{
    public DamageTypesArray MinDamage = new();
    public DamageTypesArray MaxDamage = new();

    public DamageTypesArray GetAverage()
    {
        var average = new DamageTypesArray();
        for (var i = 0; i < DamageTypes.MaxTypes; i++)
        {
            average[i] = (MinDamage[i] + MaxDamage[i]) / 2f;
        }

        return average;
    }
}
