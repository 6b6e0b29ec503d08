/*
 * Bundles the cast arguments, the casting context and an optional target Guid.
 */
using Shared.Helpers;

namespace ObteRa.MessageModels.Spell;

public class PlayerCastSpellMessage
{
    public CastSpellArgs CastSpellArgs;
    public SpellCastingArgs CastingContext;
    public Guid? Target;
}
