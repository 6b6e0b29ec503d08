/*
 * Motion state for dead reckoning an entity: server and client times, position, velocity, scaled
 * acceleration, a time offset and an initial-sample flag.
 */
using System;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Systems;

public struct EntityDeadReckoning
{
    public TimeSpan ServerTime;
    public TimeSpan ClientTime;
    public Vector3 Position;
    public Vector3 Velocity;
    public Vector3 Acceleration;
    public float AccelerationScale;
    public TimeSpan TimeOffset;
    public bool Initial;
}
