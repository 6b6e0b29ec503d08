/*
 * Gives a random acceleration vector: Direction multiplied by a factor drawn through
 * RandomHelper.NextFloat with MinAcceleration and MaxAcceleration as bounds.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle
{
    public struct AccelerationSpan
    {
        public float MinAcceleration;
        public float MaxAcceleration;
        public Vector3 Direction;

        /// <summary>
        /// Direction is not normalized here, so its length scales the result: Direction (0,0,2)
        /// with a drawn factor of 1.5 gives (0,0,3).
        /// </summary>
        public Vector3 GetRandomAcceleration(Random randomSource)
        {
            return Direction * RandomHelper.NextFloat(randomSource, MinAcceleration, MaxAcceleration);
        }
    }
}
