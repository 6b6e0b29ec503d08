/*
 * Holds a particle emitter and a flag saying whether to rotate it.
 */
using Calratec.Particles;

namespace Calratec.Combat;

public struct ParticleEmitterProjectileComponent
{
    public ParticleEmitter Emitter;
    public bool RotateEmitter;
}
