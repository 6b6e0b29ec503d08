/*
 * Groups spell cast inputs. Position, direction, caster and item are nullable and may be left
 * unset, while WorldId and CanHit always hold a value.
 */
using System;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;
using Shared.Models.Spells;

namespace Shared.Helpers;

public struct SpellCastingArgs
{
    public Vector3? Position;
    public float? Direction;
    public Guid? CastingEntityId;
    public Guid? ItemInstanceId;
    public object OverrideSpellTypeArgs;
    public AttackSpellArgs OverrideAttackSpellArgs;
    public Guid WorldId;
    public ProjectileHitFlags CanHit;
}
