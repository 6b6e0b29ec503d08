/*
 * Collects the settings of one particle emitter: spawn frequency, lifetime, amount spawned, an
 * offset, and an optional spawn area and random spans. Each span is a nullable struct, so null
 * means the setting is not configured, which differs from a span whose bounds are all zero.
 */
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.Particle;

public class ParticleEmitterProperties
{
    public float SpawnFrequency;
    public float EmitterLifetime;
    public int AmountSpawned;
    public ISpawnArea? SpawnArea = null;
    public RotationSpan? RotationSpan = null;
    public Vector3 Offset;
    public VelocitySpan? VelocitySpan = null;
    public AccelerationSpan? AccelerationSpan = null;
    public AnimationTimeScaleSpan? AnimationTimeScaleSpan = null;
    public TemperatureDecayTimeSpan? TemperatureDecayTimeSpan = null;
    public TimeScaleSpan? TimeScaleSpan = null;
}
