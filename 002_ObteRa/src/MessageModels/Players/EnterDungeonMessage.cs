/*
 * Message data: the new world id and a 3D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class EnterDungeonMessage
{
    public Guid NewWorldId;
    public Vector3 Position;
}
