/*
 * Stores particle definitions by id and converts them to ParticleData when they are looked up. The
 * map holds Particle entries. GetParticleData and GetParticleDataOrNull run the conversion through
 * MapData on every call rather than caching the result. Unknown ids give MissingData, a fading
 * placeholder sprite, or null from the OrNull variant.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.Graphics;
using Calratec.Data;
using Calratec.Particles;

namespace Calratec.Database;

public static class ParticleDataBase
{
    public static readonly Dictionary<string, Particle> ParticleDataMap = new();

    public static readonly ParticleData MissingData;

    /// <summary>
    /// MissingData is built in the static constructor, so it exists before any member of this class
    /// is first used; ParticleEmitterDataBase reads it for its own fallback.
    /// </summary>
    static ParticleDataBase()
    {
        MissingData = new ParticleData()
        {
            Mask = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Fade,
            Drawable = new Drawable()
            {
                Color = Vector4.One,
                SortOffset = 20,
                Vertical = true,
                Sprite = Content.SpriteSheet("media/faces/placeholder/sam16", 16, 16),
                Offset = Vector3.Zero,
                Frame = 0,
            },
            General = new General()
            {
                TimeScale = 1,
                MaxLifeLength = 3.0f,
            },
        };
    }

    /// <summary>
    /// A duplicate id triggers a warning, and the later entry replaces the earlier one.
    /// </summary>
    public static void AddParticles(List<Particle> particles)
    {
        foreach (var particle in particles)
        {
            var id = particle.Id;
            if (ParticleDataMap.ContainsKey(id))
            {
                WarningHelper.Warning($"Detected duplicate particle id '{id}'.");
            }

            ParticleDataMap[id] = particle;
        }
    }
    private static ParticleData MapData(Particle particle)
    {
        return particle.ToParticleData();
    }

    public static ParticleData GetParticleData(string id)
    {
        if (!ParticleDataMap.TryGetValue(id, out var particleData)) return MissingData;
        return MapData(particleData);
    }

    public static Particle? GetParticle(string id)
    {
        // TryGetValue leaves particleData at its default when the id is absent, so a miss returns
        // null without a branch.
        ParticleDataMap.TryGetValue(id, out var particleData);
        return particleData;
    }

    public static ParticleData? GetParticleDataOrNull(string id)
    {
        if(!ParticleDataMap.TryGetValue(id, out var particleData)) return null;
        return MapData(particleData);
    }

    public static List<Particle> GetAllParticles()
    {
        // Copies the values into a new list, so callers can change the list without touching the
        // map.
        var list = new List<Particle>();
        foreach (var kvp in ParticleDataMap)
        {
            list.Add(kvp.Value);
        }
        return list;
    }
}
