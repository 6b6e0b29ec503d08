/*
 * Attaches an optional particle emitter, chosen by the particle_emitter_id parameter, that follows
 * the entity and is advanced each frame by the elapsed seconds.
 */
namespace Calratec.Entities.Controllers.Other;
using DorleZa.Shared.Attributes;
using Database;
using Microsoft.Xna.Framework;
using Particles;
using Shared.Entity.Base;

[ControllerParameter("particle_emitter_id", "")]
public class ParticleEmittingEntityController : AbstractController
{
	private ParticleEmitter _particleEmitter;

	public override void EntityInitialize()
	{
		string particleEmitterId = Parameters.GetStringNullIfEmpty("particle_emitter_id", null);
		// An empty id leaves no emitter, and Update then does nothing.
		if (particleEmitterId is not null)
		{
			_particleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter(particleEmitterId);
		}
	}

	public override void EntityUnload()
	{
		_particleEmitter?.Unload();
		// Cleared so that a later Update skips the unloaded emitter.
		_particleEmitter = null;
	}

	public override void Update(GameTime gameTime)
	{
		if (_particleEmitter is not null)
		{
			_particleEmitter.Position = Entity.Position;
			_particleEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
		}
	}
}
