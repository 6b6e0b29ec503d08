/*
 * Registers debris particle definitions by id and spawns bursts of bouncy, pushable debris
 * particles from them. Definitions enter through AddData. SpawnDebris resolves an id through
 * GetDebrisDrawable once per burst, then reuses that one drawable for every particle in the burst,
 * changing only its frame. Null or unknown ids fall back to MissingDrawable with default frames,
 * so a bad id does not stop the spawn.
 */
using Calratec.Data;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Calratec.Database
{
    public static class DebrisParticleDataBase
    {
        /// <summary>
        /// Keyed by each definition's Id; a later duplicate replaces the earlier one after a
        /// warning.
        /// </summary>
        public static readonly Dictionary<string, DebrisParticleData> DataMap = new();

        /// <summary>
        /// Returned for null or unknown ids so callers still get something to draw.
        /// </summary>
        private static readonly Drawable MissingDrawable = new()
        {
            Sprite = Content.UndefinedSprite,
            Vertical = false,
            Offset = new Vector3(0f, 0.5f, 16f),
            Color = Vector4.One,
        };

        public static void AddData(List<DebrisParticleData> particles)
        {
            foreach (var particle in particles)
            {
                var id = particle.Id;
                if (DataMap.ContainsKey(id))
                {
                    WarningHelper.Warning($"Detected duplicate debris particle id '{id}'.");
                }

                // The indexer is used so a duplicate overwrites instead of throwing, and the last
                // definition with a given id wins.
                DataMap[id] = particle;
            }
        }
        public static DebrisParticleData? GetDataOrNull(string id)
        {
            if (!DataMap.TryGetValue(id, out var data)) return null;
            return data;
        }
        /// <returns>A tuple consisting of the Drawable and the particle frames.</returns>
        /// <remarks>
        /// Each particle produced can share the same drawable.
        /// </remarks>
        public static (Drawable drawable, DebrisParticleFrames frames) GetDebrisDrawable(string id)
        {
            // A null id returns here, before TryGetValue, which would throw on a null key.
            if(id is null) return (MissingDrawable, default);

            if (!DataMap.TryGetValue(id, out var data))
            {
                WarningHelper.Warning($"Could not find debris particle '{id}'");
                return (MissingDrawable, default);
            }
            // Built fresh on each call from the definition's sprite sheet, offset and vertical
            // flag, with a white color.
            var drawable = new Drawable
            {
                Sprite = data.SpriteSheet,
                Offset = data.Offset.ToXzy(),
                Vertical = data.Vertical,
                Color = Vector4.One
            };

            return (drawable, data.Frames);
        }

        public static void SpawnDebris(string id, Vector3 position, float velocityLengthMin, float velocityLengthMax, int amount, float yMin = 0, float yMax = 0, Vector3 baseVelocity = default, float zVelocityMin = 60, float zVelocityMax = 100)
        {
            var random = Globals.ParticleRandom;

            var (drawable, frames) = GetDebrisDrawable(id);

            for (int i = 0; i < amount; i++)
            {
                // The drawable gets a new frame before each spawn, so particles in one burst can
                // show different frames.
                drawable.Frame = frames.Next(random);

                var particlePosition = position + RandomHelper.NextVector3(random);
                // A height offset between yMin and yMax is added to Z, on top of the random
                // position jitter.
                particlePosition.Z += RandomHelper.NextFloat(random, yMin, yMax);
                // Velocity comes from a random length between the two velocity bounds and from the
                // Z velocity bounds, and is then offset by baseVelocity.
                ParticleHelper.SpawnBouncyPushableParticle(particlePosition, baseVelocity + ParticleHelper.GetRandomDirectionVelocity(RandomHelper.NextFloat(random, velocityLengthMin, velocityLengthMax), zVelocityMin, zVelocityMax), ref drawable);
            }
        }
    }
}
