/*
 * Throw request data: an action id, a target entity, the start position, the velocity, a
 * kill-on-hit flag and optional spell args.
 */
using Microsoft.Xna.Framework;
using Shared.Helpers;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerThrowMessage
{
    public int ActionId;
    public Guid TargetEntityId;
    public Vector3 ThrowStartPosition;
    public Vector3 Velocity;
    public bool KillWhenThrownHit;
    public CastSpellArgs? CastSpellArgs;
}
