/*
 * Holds an optional single aura context and an optional list of them.
 */
namespace Shared.Combat.Spells.Parameters;

public class InstantSingleTargetSpellArgs
{
    public SpellApplyAuraContext? ApplyAura;
    public List<SpellApplyAuraContext>? ApplyAuras;
}
