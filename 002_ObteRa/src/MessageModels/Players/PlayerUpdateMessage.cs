/*
 * Per-player update: position, velocity, acceleration, direction, health and the update's time
 * span.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class PlayerUpdateMessage
{
    public int PlayerId;
    public Vector3 Position;
    public Vector3 Velocity;
    public Vector3 Acceleration;
    public float Direction;
    public float Health;
    public TimeSpan UpdateTime;
}
