/*
 * Tells which player respawns, in which world and at which 3D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class RespawnPlayerMessage
{
    public int PlayerId;
    public Guid WorldId;
    public Vector3 Position;
}
