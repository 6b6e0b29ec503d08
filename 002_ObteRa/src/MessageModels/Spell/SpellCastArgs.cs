/*
 * Optional overrides for one spell cast: position, direction, caster, spell-type and attack args,
 * and a whitelist of float values keyed by entity id.
 */
using Shared.Models.Spells;

namespace ObteRa.MessageModels.Spell;

public struct SpellCastArgs
{
    public Vector3? Position;
    public float? Direction;
    public Guid? CastingEntityId;
    public object OverrideSpellTypeArgs;
    public AttackSpellArgs OverrideAttackSpellArgs;
    public Dictionary<Guid, float> WhitelistEntities;
}
