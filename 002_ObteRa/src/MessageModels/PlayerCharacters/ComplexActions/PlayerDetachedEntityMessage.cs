/*
 * Message data: the new action state and an optional detached position.
 */
using Microsoft.Xna.Framework;
using ObteRa.MessageModels;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerDetachedEntityMessage
{
    public PlayerCharacterActionState NewState;
    public Vector3? DetachedPosition;
}
