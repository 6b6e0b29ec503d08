/*
 * Wraps a particle emitter loaded by id, either fixed at a position or following an entity plus an
 * offset. Each update checks the optional lifetime first, then the entity, and only then moves and
 * advances the emitter. Once Finished is set, VfxPlayer drops it.
 */
using Calratec.Database;
using Calratec.Particles;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Graphics.VFX;

public class VfxParticleEmitter
{
    private readonly ParticleEmitter _emitter;
    private readonly EntityWrapper _entity;
    private readonly Vector3 _entityOffset;
    private readonly float _duration;
    private float _time;
    public bool Finished;

    public VfxParticleEmitter(string emitterId, Vector3 position, float duration = -1)
    {
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter(emitterId);
        _emitter.Position = position;
        _duration = duration;
    }

    public VfxParticleEmitter(string emitterId, EntityWrapper entity, Vector3 offset = default, float duration = -1)
    {
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter(emitterId);
        _entity = entity;
        _entityOffset = offset;
        _duration = duration;
    }

    public void Update(float dt)
    {
        // A duration of zero or less, such as the default -1, disables the time limit.
        if (_duration > 0)
        {
            _time += dt;
            if (_time > _duration)
            {
                Finished = true;
                return;
            }
        }
        
        if (_entity != null)
        {
            if (_entity.Removed)
            {
                Finished = true;
                return;
            }

            _emitter.Position = _entity.Position + _entityOffset;
        }

        // The emitter is not advanced on the frame it finishes.
        _emitter.Update(dt);
    }
}
