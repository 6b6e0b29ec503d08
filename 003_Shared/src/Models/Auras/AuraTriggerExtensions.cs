using Shared.Combat;

namespace Shared.Models.Auras;

public static class AuraTriggerExtensions
{
    /// <summary>
    /// Whether an aura with these triggers fires when its owner deals a hit of the attack type; a
    /// critical hit also fires AnyCriticalHitDealt.
    /// </summary>
    public static bool TriggersFromHitDealt(this AuraTrigger triggers, AttackType attackType, bool critical)
    {
        var matching = Matching(attackType, AuraTrigger.MeleeHitDealt, AuraTrigger.RangedHitDealt, AuraTrigger.ThrownHitDealt,
            AuraTrigger.MagicHitDealt, AuraTrigger.ShieldHitDealt, AuraTrigger.UndefinedHitDealt);
        if (critical)
            matching |= AuraTrigger.AnyCriticalHitDealt;
        return (triggers & matching) != 0;
    }

    /// <summary>
    /// Whether an aura with these triggers fires when its owner takes a hit of the attack type.
    /// </summary>
    public static bool TriggersFromHitTaken(this AuraTrigger triggers, AttackType attackType)
    {
        return (triggers & Matching(attackType, AuraTrigger.MeleeHitTaken, AuraTrigger.RangedHitTaken, AuraTrigger.ThrownHitTaken,
            AuraTrigger.MagicHitTaken, AuraTrigger.ShieldHitTaken, AuraTrigger.UndefinedHitTaken)) != 0;
    }

    /// <summary>
    /// The trigger of each kind the attack has; an attack of no listed kind (undefined, siege)
    /// counts as undefined.
    /// </summary>
    private static AuraTrigger Matching(AttackType attackType, AuraTrigger melee, AuraTrigger ranged, AuraTrigger thrown,
        AuraTrigger magic, AuraTrigger shield, AuraTrigger undefined)
    {
        var matching = AuraTrigger.None;
        if (attackType.HasFlags(AttackType.Melee)) matching |= melee;
        if (attackType.HasFlags(AttackType.Range)) matching |= ranged;
        if (attackType.HasFlags(AttackType.Throwing)) matching |= thrown;
        if (attackType.HasFlags(AttackType.Magic)) matching |= magic;
        if (attackType.HasFlags(AttackType.Shield)) matching |= shield;
        return matching == AuraTrigger.None ? undefined : matching;
    }
}
