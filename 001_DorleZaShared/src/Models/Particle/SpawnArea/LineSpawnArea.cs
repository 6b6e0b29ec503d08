/*
 * Picks points along a line at Angle in the XY plane, spread sideways by Width, with a Z height
 * from 0 toward Height.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle.SpawnArea
{
    public class LineSpawnArea : ISpawnArea
    {
        public float Length;
        public float Width;
        public float Height;
        public float Angle;
        
        public Vector3 GetRandomPosition(Random randomSource)
        {
            // The factor along the line uses bounds 0 and 1 and the sideways factor uses -1 and 1,
            // so points can land on either side of the line.
            var direction = Angle.AngleToVector();
            var pos2D = direction * Length * RandomHelper.NextFloat(randomSource, 0, 1) +
                        direction.ToNormalDirection() * Width * RandomHelper.NextFloat(randomSource, -1, 1);

            // Random.NextSingle returns a value in [0, 1), so Z goes from 0 up to, but not
            // including, Height.
            return new Vector3(pos2D.X, pos2D.Y, Height * randomSource.NextSingle());
        }
    }
}
