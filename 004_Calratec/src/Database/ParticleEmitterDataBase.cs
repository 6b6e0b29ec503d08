/*
 * Loads particle emitter definitions from content and serves them by name, with a fallback emitter
 * for unknown names. LoadParticleEmitters resolves each emitter's particle ids through
 * ParticleDataBase at load time, so particles must be registered first; an id that is unknown at
 * that point becomes the missing particle. After a successful load it notifies ParticleHelper.
 */
using Calratec.Data;
using Calratec.Graphics;
using Calratec.Particles;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Calratec.Database;

public static class ParticleEmitterDataBase
{
    public static readonly Dictionary<string, ParticleEmitterData> ParticleEmitterDataMap = new();

    /// <summary>
    /// Built with ParticleDataBase.MissingData as its only weighted particle, so unknown emitter
    /// names still emit the placeholder.
    /// </summary>
    public static readonly ParticleEmitterData MissingData = new(
        new WeightedParticle[] { new(ParticleDataBase.MissingData, 100) }, Vector3.Zero, 1, -1, 1,
        new PointSpawnArea(), null,
        new VelocitySpan(360, 360, Vector3.Down));

    public static void LoadParticleEmitters()
    {
        var storageModels = Content.Load<List<ParticleEmitterStorageModel>>("db/particle_emitters/particle_emitters");
        // A failed load triggers a warning and returns without notifying ParticleHelper.
        if (storageModels is null)
        {
            WarningHelper.Warning("Could not load particle emitter database");
            return;
        }

        foreach (var model in storageModels)
        {
            var particles = new List<WeightedParticle>();
            foreach (var (particleId, weight) in model.ParticleWeights)
            {
                particles.Add(new(ParticleDataBase.GetParticleData(particleId), weight));
            }
            var data = new ParticleEmitterData(particles.ToArray(), model.Properties);
            // Add throws on a repeated name, unlike the indexer used by the other tables, so a
            // duplicate emitter name or a second call of this method stops the load.
            ParticleEmitterDataMap.Add(model.Name, data);
        }

        ParticleHelper.EmittersLoaded();
    }

    public static ParticleEmitterData GetParticleEmitterData(string id)
    {
        if (!ParticleEmitterDataMap.TryGetValue(id, out var data)) return MissingData;
        return data;
    }

    public static ParticleEmitter GetNewParticleEmitter(string id)
    {
        // Each call creates a new emitter over the shared data; an unknown id gets an emitter over
        // MissingData.
        return new ParticleEmitter(GetParticleEmitterData(id));
    }

    public static ParticleEmitterData? GetParticleEmitterDataOrNull(string id)
    {
        if (!ParticleEmitterDataMap.TryGetValue(id, out var data)) return null;
        return data;
    }

    public static List<ParticleEmitterData> GetAllParticleEmitterData()
    {
        var list = new List<ParticleEmitterData>();
        foreach (var kvp in ParticleEmitterDataMap)
        {
            list.Add(kvp.Value);
        }
        return list;
    }
}
