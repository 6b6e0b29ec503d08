/*
 * Syncs the cyclops arena fight: target, start and end positions, fight duration, state and timer.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.RobotBoss;

public class SyncCyclopsArenaMessage
{
    public Guid? TargetEntityId;
    public Vector3 StartPosition;
    public Vector3 EndPosition;

    public float FightDuration;

    public int State;
    public float Timer;
}
