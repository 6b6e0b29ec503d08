/*
 * Catapults a target entity from a start position with a velocity, using spell-cast arguments and
 * an optional thrower.
 */
using Microsoft.Xna.Framework;
using Shared.Helpers;
using System;

namespace ObteRa.MessageModels.Entities.Movable;

public class CatapultEntityMessage
{
    public Guid? ThrowerEntityId;
    public required Guid TargetEntityId;
    public required CastSpellArgs CastSpellArgs;
    public Vector3 ThrowStartPosition;
    public Vector3 Velocity;
}
