/*
 * Message data: a player number and an optional death position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class PlayerDiedMessage
{
    public int PlayerId;
    public Vector3? DeathPosition;
}
