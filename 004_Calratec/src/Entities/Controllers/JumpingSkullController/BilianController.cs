/*
 * Jumping skull variant that carries a small flame particle emitter and keeps only one "bilian"
 * entity alive. When one initializes, it requests removal of every other entity with that name,
 * which leaves itself. The emitter is created after the base initialization, moved to the entity
 * and stepped each Update, and unloaded with the entity.
 */
using Calratec.Database;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Particles;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.JumpingSkullController;

public class BilianController : JumpingSkullController
{
    private ParticleEmitter _emitter = null!;

    public override void EntityInitialize()
    {
        base.EntityInitialize();

        // Setup flames
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("flame_smallest");
        
        // delete other bilians
        foreach (var otherEntity in Entity.System.GetEntitiesByName("bilian"))
        {
            // Comparing ids means the newly initialized entity never requests its own removal.
            if (otherEntity.Id != Entity.Id)
            {
                EntityService.SendRequestRemoveEntity(otherEntity.Id, new EntityRemoveInfo()
                {
                    RemoveType = EntityRemoveType.WArpedOrDeleted
                });
            }
        }
    }

    public override void EntityUnload()
    {
        base.EntityUnload();

        // Unload flames
        _emitter.Unload();
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // Update flames position and emit
        _emitter.Position = Entity.Position;
        _emitter.Update(Entity.Fdt);
    }
}
