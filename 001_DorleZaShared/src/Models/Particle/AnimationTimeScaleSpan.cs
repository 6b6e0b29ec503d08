/*
 * Stores minimum and maximum animation time scales and draws one value through
 * RandomHelper.NextFloat with those bounds on each call to GetRandomAnimationTimeScale.
 */
using System;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Models.Particle
{
    public struct AnimationTimeScaleSpan
    {
        public float MinAnimationTimeScale;
        public float MaxAnimationTimeScale;

        public float GetRandomAnimationTimeScale(Random randomSource)
        {
            return RandomHelper.NextFloat(randomSource, MinAnimationTimeScale, MaxAnimationTimeScale);
        }
    }
}
