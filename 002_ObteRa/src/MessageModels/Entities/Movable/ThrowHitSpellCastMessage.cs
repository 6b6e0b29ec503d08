/*
 * Carries a spell cast tied to a thrown entity's hit: the cast context, the cast arguments and the
 * thrown entity's id.
 */
using ObteRa.MessageModels.Spell;
using Shared.Combat;
using Shared.Helpers;

namespace ObteRa.MessageModels.Entities.Movable;

public class ThrowHitSpellCastMessage
{
    public required SpellCastArgs CastContext;
    public required CastSpellArgs CastSpellArgs;
    public required Guid ThrownEntityId;
    public bool KillEntity;
}
