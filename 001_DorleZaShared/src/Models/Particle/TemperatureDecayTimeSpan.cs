/*
 * Holds two separate ranges, one for a decay time in seconds and one for a starting temperature
 * offset, each drawn through RandomHelper.NextFloat.
 */
using System;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Models.Particle
{
    public struct TemperatureDecayTimeSpan
    {
        public float MinSeconds;
        public float MaxSeconds;
        public float MinTemperature;
        public float MaxTemperature;

        /// <summary>
        /// Each getter draws its own value from the Random it is given, so calling both advances
        /// that Random twice and the two results are not linked.
        /// </summary>
        public float GetRandomTemperatureDecayTime(Random randomSource)
        {
            return RandomHelper.NextFloat(randomSource, MinSeconds, MaxSeconds);
        }

        public float GetRandomTemperatureStartOffset(Random randomSource)
        {
            return RandomHelper.NextFloat(randomSource, MinTemperature, MaxTemperature);
        }
    }
}
