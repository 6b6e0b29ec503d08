/*
 * A locked door that shows an unlock effect when it is killed. EntityInitialize creates a small
 * dust emitter. OnRemove checks the removal type: a kill plays the unlock sound and bursts dust at
 * the door's position, and other removal types go straight to the base handler.
 */
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.Sound;
using Shared;

namespace Calratec.Entities.Controllers.LockedDoor;

public class LockedDoorController : AbstractController
{
    public ParticleEmitter? DustParticleEmitter;
    public override void EntityInitialize()
    {
        DustParticleEmitter = Database.ParticleEmitterDataBase.GetNewParticleEmitter("construction_poof_small");
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // Only kills get the effect; other removal types pass through silently.
        if (entityRemoveInfo.RemoveType == EntityRemoveType.Killed)
        {
            Entity.EmitSoundOneShot("event:/environment/dungeon/door_dungeon_unlock", 1f);

            if (DustParticleEmitter is null) return;
            DustParticleEmitter.Position = Entity.Position;
            // Spawns up to AmountSpawned particles and stops early at a negative index, which
            // means none was spawned.
            for (int i = 0; i < DustParticleEmitter.AmountSpawned; i += 1) {
                int particleIndex = DustParticleEmitter.SpawnParticle();
                if (particleIndex < 0) {
                    break;
                }
                DustParticleEmitter.SetParticleProperties(particleIndex);
            }
        }
        base.OnRemove(entityRemoveInfo);
    }
}
