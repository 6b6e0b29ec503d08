/*
 * Message data: the new world id and a 3D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.PlayerCharacters;

public class PlayerSwitchWorldMessage
{
    public Guid NewWorldId;
    public Vector3 Position;
}
