/*
 * Defines particle and emitter data. Particle holds an id and a set of component fields;
 * ToParticleData copies those components, but not the id, into a new ParticleData.
 * ParticleEmitterData pairs an array of weighted particles with emitter properties. Its first
 * constructor builds those properties from separate arguments; its second accepts a ready-made
 * ParticleEmitterProperties object.
 */
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Calratec.Graphics;
using Calratec.Particles;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

/// <summary>
/// The Id is init-only, so it is set only while the object is being created; the component fields
/// stay freely assignable.
/// </summary>
public class Particle
{
    public string Id { get; init; }

    public General General;
    public ParticleMasks Mask;
    public Drawable Drawable;
    public ParticleAnimation Animation;
    /// <summary>
    /// The global::-qualified names bind these fields to the Calratec.Graphics types, whatever
    /// same-named types the other imported namespaces provide.
    /// </summary>
    public global::Calratec.Graphics.Fade Fade;
    public global::Calratec.Graphics.HslDrift HslDrift;
    public global::Calratec.Graphics.LightSourceComponent LightSourceComponent;
    public global::Calratec.Graphics.Friction Friction;
    public global::Calratec.Graphics.Collision Collision;
    public global::Calratec.Graphics.Gravity Gravity;
    public global::Calratec.Graphics.TemperatureComponent Temperature;
    public global::Calratec.Graphics.CoinComponent Coin;

    /// <summary>
    /// Assigns each component field to the matching member of a new ParticleData. Id has no
    /// counterpart there and is dropped.
    /// </summary>
    public ParticleData ToParticleData() => new ParticleData()
    {
        General = General,
        Mask = Mask,
        Drawable = Drawable,
        HslDrift = HslDrift,
        Fade = Fade,
        Animation = Animation,
        Temperature = Temperature,
        Coin = Coin,
        Collision = Collision,
        Friction = Friction,
        Gravity = Gravity,
        LightSourceComponent = LightSourceComponent
    };
}

public class ParticleEmitterData
{
    /// <summary>
    /// Both fields are readonly, so they are fixed once either constructor finishes.
    /// </summary>
    public readonly ParticleEmitterProperties EmitterProperties;
    public readonly WeightedParticle[] WeightedParticles;

    /// <summary>
    /// Gathers the loose settings into a new ParticleEmitterProperties. rotationSpan and
    /// velocitySpan must be passed but may be null. The four trailing spans default to null when
    /// omitted.
    /// </summary>
    public ParticleEmitterData(WeightedParticle[] weightedParticles, Vector3 offset, float spawnFrequency, float emitterLifetime, int amountSpawned, ISpawnArea spawnArea, RotationSpan? rotationSpan, VelocitySpan? velocitySpan, AccelerationSpan? accelerationSpan = null, AnimationTimeScaleSpan? animationTimeScaleSpan = null, TemperatureDecayTimeSpan? temperatureDecayTimeSpan = null, TimeScaleSpan? timeScaleSpan = null)
    {
        WeightedParticles = weightedParticles;
        EmitterProperties = new()
        {
            Offset = offset,
            SpawnArea = spawnArea,
            VelocitySpan = velocitySpan,
            AmountSpawned = amountSpawned,
            TemperatureDecayTimeSpan = temperatureDecayTimeSpan,
            AccelerationSpan = accelerationSpan,
            AnimationTimeScaleSpan = animationTimeScaleSpan,
            EmitterLifetime = emitterLifetime,
            RotationSpan = rotationSpan,
            SpawnFrequency = spawnFrequency,
            TimeScaleSpan = timeScaleSpan
        };
    }

    /// <summary>
    /// Stores the given properties object and particle array directly, without building new ones.
    /// </summary>
    public ParticleEmitterData(WeightedParticle[] weightedParticles, ParticleEmitterProperties emitterProperties)
    {
        WeightedParticles = weightedParticles;
        EmitterProperties = emitterProperties;
    }
}
