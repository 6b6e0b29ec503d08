namespace Shared.Combat.Spells.Parameters;

public class HealSpellArgs
{
    public float InstantHeal;  //Instantly heals the user
    public float SlowHeal;  //Spreads out the healing over the set time.
    /// <summary>
    /// Period over which SlowHeal is spread.
    /// </summary>
    public float SlowHealTime;
    public string[]? ApplyAuraIds;
    public string? BlockingAuraId;
    /// <summary>
    /// Hides the healing feedback for the instant and slow heal.
    /// </summary>
    public bool HiddenHealing;
    public bool HiddenSlowHealing;
}
