/*
 * Stores minimum and maximum time scales and returns a value drawn through RandomHelper.NextFloat
 * with those bounds.
 */
using System;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Models.Particle
{
    public struct TimeScaleSpan
    {
        public float MinTimeScale;
        public float MaxTimeScale;

        public float GetRandomTimeScale(Random randomSource)
        {
            return RandomHelper.NextFloat(randomSource, MinTimeScale, MaxTimeScale);
        }
    }
}
