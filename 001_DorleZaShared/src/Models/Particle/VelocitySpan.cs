/*
 * Gives a velocity vector: Direction multiplied by a factor drawn with MinVelocity and MaxVelocity
 * as bounds.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle;

public struct VelocitySpan
{
    public float MinVelocity;
    public float MaxVelocity;
    public Vector3 Direction;

    /// <summary>
    /// new VelocitySpan(5) gives MinVelocity and MaxVelocity of 5 and Direction (0,0,1).
    /// default(VelocitySpan) does not run this constructor, so its Direction is zero and every
    /// velocity it returns is a zero vector.
    /// </summary>
    public VelocitySpan(float minVelocity, float? maxVelocity = null, Vector3? direction = null)
    {
        MinVelocity = minVelocity;
        MaxVelocity = maxVelocity ?? minVelocity;
        Direction = direction ?? new Vector3(0, 0, 1);
    }

    public Vector3 GetRandomVelocity(Random randomSource)
    {
        return Direction * RandomHelper.NextFloat(randomSource, MinVelocity, MaxVelocity);
    }
}
