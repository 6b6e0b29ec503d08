/*
 * Holds a percentage flag, flat amount, share of max health, radius and optional aura id.
 */
namespace Shared.Combat.Spells.Parameters;

public class MassHealSpellArgs
{
    public bool DoPercentageHealing;
    public float Amount;
    public float PercentageOfMaxHealth;
    public string? ApplyAuraId;
    public float Radius;
}
