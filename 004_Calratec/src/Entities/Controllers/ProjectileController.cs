/*
 * Attaches a particle emitter, picked by the "emitter_id" parameter, to the entity and moves it
 * along each frame. The emitter is created once at initialization and then repositioned and
 * advanced every update. With no parameter value, the id passed is an empty string.
 */
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Particles;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace Calratec.Entities.Controllers;

[ControllerParameter("emitter_id", "fireball_flame")]
public class ProjectileController : AbstractController
{
    private ParticleEmitter _emitter;
    
    public override void EntityInitialize()
    {
        var emitter_id = Parameters.GetString("emitter_id", "");
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter(emitter_id);
    }
    
    public override void Update(GameTime gameTime)
    {
        // The emitter is moved before it is updated so that particles spawned this frame appear at
        // the entity's current position rather than last frame's.
        _emitter.Position = Entity.Position;
        _emitter.Update(Entity.Fdt);
        
        base.Update(gameTime);
    }
}
