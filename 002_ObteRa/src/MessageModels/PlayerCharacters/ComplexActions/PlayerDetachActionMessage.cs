/*
 * Message data: an action id and an optional detach position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerDetachActionMessage
{
    public int ActionId;
    public Vector3? DetachPosition;
}
