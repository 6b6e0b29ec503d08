/*
 * Stores a named emitter with its settings and an array that pairs each particle id with an
 * integer weight.
 */
namespace DorleZa.Shared.Models.Particle;

public class ParticleEmitterStorageModel
{
    public string? Name = null;
    public (string particleId, int particleWeight)[]? ParticleWeights = null;
    public ParticleEmitterProperties? Properties = null;
}
