/*
 * Wraps a shared casting context with the casting entity, the world id and a player-cast flag.
 */
using ObteRa.Entities;
using Shared.Combat.Spells.Casting;

namespace ObteRa.Models.Spells;

public struct ServerSpellCastingContext
{
    public ServerEntityModel CastingEntity;
    public bool CastByPlayer;
    public SpellCastingContext Context;
    public Guid WorldId;
}
