/*
 * Lets a plain aura id string be used where a context is expected, giving a context with no
 * override args.
 */
namespace Shared.Combat.Spells;

public class SpellApplyAuraContext
{
    public required string AuraId;
    public Aura.Args.AbstractAuraArgs? OverrideArgs;

    public static implicit operator SpellApplyAuraContext(string auraId) =>
        new SpellApplyAuraContext()
        {
            AuraId = auraId
        };
}
