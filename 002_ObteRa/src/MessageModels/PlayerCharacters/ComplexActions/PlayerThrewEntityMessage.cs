/*
 * Message data for a throw that happened: the new action state, the thrown entity, the start
 * position, the velocity, a kill-on-landing flag and optional spell args.
 */
using Microsoft.Xna.Framework;
using ObteRa.MessageModels;
using Shared.Helpers;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerThrewEntityMessage
{
    public PlayerCharacterActionState NewState;
    public Guid ThrownEntityId;
    public Vector3 ThrowStartPosition;
    public Vector3 ThrowVelocity;
    public bool KillWhenLand;
    public CastSpellArgs? CastSpellArgs;
}
