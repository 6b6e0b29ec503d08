/*
 * Throws a target entity with spell-cast arguments, a start position and a velocity, optionally
 * from a thrower.
 */
using System;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Helpers;

namespace ObteRa.MessageModels.Entities.Movable;

public class ThrowEntityMessage
{
    public Guid? ThrowerEntityId;
    public required Guid TargetEntityId;
    public required CastSpellArgs CastSpellArgs;
    public Vector3 ThrowStartPosition;
    public Vector3 Velocity;
    public bool IsCatapulted;
    /// <summary>
    /// Required, so every sender must decide whether the thrown entity is killed when the throw
    /// hits.
    /// </summary>
    public required bool KillWhenThrownHit;
}
