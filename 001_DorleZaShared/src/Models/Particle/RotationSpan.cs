/*
 * Stores an angle range in radians and, on each call, returns a value drawn through
 * RandomHelper.NextFloat with those two bounds.
 */
using System;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Models.Particle
{
    public struct RotationSpan
    {
        public float RadsMinAngle;
        public float RadsMaxAngle;
            
        public float GetRandomAngle(Random randomSource)
        {
            return RandomHelper.NextFloat(randomSource, RadsMinAngle, RadsMaxAngle);
        }
    }
}
