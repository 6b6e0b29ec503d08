/*
 * Sprays red particles away from a hit direction, and offers a single-particle spawner on its own.
 * Calls to Spray run only in builds that define BLOODTEST. Spray turns the direction into 30
 * randomized velocities and start offsets. SpawnParticle fills one ParticleSystem id with
 * position, velocity and a red sprite.
 */
using System;
using System.Diagnostics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Graphics
{
    public static class BloodSystem
    {
        public static readonly SpriteSheet BloodSprite = Content.SpriteSheet("media/rendering/white");

        [Conditional("BLOODTEST")]
        public static void Spray(Vector3? position, Vector3? direction)
        {
            // If either value is missing, no particles are spawned.
            if (position == null || direction == null) { return; }
            var bloodDirection = -direction.Value;
            var bloodPosition = position.Value + new Vector3(0, 0, 16);
            // Each of the 30 particles gets a random roll about X (a full turn) and a pitch within
            // ±0.2π. It is then turned about Y by the negated direction angle and passed through
            // ToXzy. Speed is 10 to 25, doubled to 20 to 50.
            for (var i = 0; i < 30; i++)
            {
                var angleInOrigin = MathF.Atan2(bloodDirection.Y, bloodDirection.X);
                var tilt = RandomHelper.NextFloat(Globals.ParticleRandom) * MathHelper.TwoPi * 1.0f;
                var pitch = RandomHelper.NextFloat(Globals.ParticleRandom, -1f, 1f) * MathHelper.TwoPi * 0.1f;
                var rotationMatrix = Matrix.CreateRotationX(tilt);
                var rotationMatrix2 = Matrix.CreateRotationY(-angleInOrigin);
                var randomDir = Vector3.Transform(Vector3.Transform(new Vector3(MathF.Cos(pitch), MathF.Sin(pitch), 0), rotationMatrix), rotationMatrix2).ToXzy()*RandomHelper.NextFloat(Globals.ParticleRandom, 10f, 25f);

                // Start offset applies the same rotations to unit Y, placing each particle 0.75
                // from the point 16 above the hit.
                var from = Vector3.Transform(Vector3.Transform(new Vector3(0f, 1.0f, 0f), rotationMatrix), rotationMatrix2).ToXzy();
                
                SpawnParticle(bloodPosition + from * 0.75f, randomDir * 2);
            }
        }

        public static void SpawnParticle(Vector3 position, Vector3 velocity)
        {
            var random = Globals.ParticleRandom;
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Velocity | ParticleMasks.Drawable;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 10f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.8f, 1.2f),
            };
            ParticleSystem.Position[id] = new Position
            {
                Vector = position,
                Angle = 0.0f,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = velocity,
            };
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = new Vector4(255.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 1.0f),
                Frame = 0,
                FlipAlongX = false,
                Offset = Vector3.Zero,
                SortOffset = 0.0f,
                Sprite = BloodSprite,
                Vertical = RandomHelper.NextBool(random),
            };
        }
    }
}
