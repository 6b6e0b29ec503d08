/*
 * Message data: a player character, a world id and a 3D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.PlayerCharacters;

public class MovePlayerMessage
{
    public Guid PlayerCharacterId;
    public Guid WorldId;
    public Vector3 Position;
}
