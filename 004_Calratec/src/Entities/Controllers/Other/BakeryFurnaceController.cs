/*
 * Adds a chimney smoke plume to the shared furnace behaviour. After the base furnace logic settles
 * the on or off state each frame, a lit bakery moves its smoke emitter to a chimney point chosen
 * by its upgrade level and advances it.
 */
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.Particles;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("bakery_upgrade_level", 0)]
public class BakeryFurnaceController : BasicFurnaceController
{
    private ParticleEmitter _emitterSmoke;
    
    public int UpgradeLevel;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        
        // Read after base initialization, so the cook area and flame emitters already exist; the
        // level here only picks the chimney offset used in Update.
        UpgradeLevel = Parameters.GetInt("bakery_upgrade_level");
        
        _emitterSmoke = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke");
        _emitterSmoke.SpawnArea = new CylinderSpawnArea(5, 0, 2);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        
        if (State == States.On)
        {
            _emitterSmoke.Position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset;
            
            // Levels other than 0 or 1 add no chimney offset, which leaves the smoke at the entity
            // position plus the building offset.
            switch(UpgradeLevel)
            {
                case 0:
                    _emitterSmoke.Position += new Vector3(-1,-17, 52);
                    break;
                case 1:
                    _emitterSmoke.Position += new Vector3(0,-17, 52);
                    break;
            }
            _emitterSmoke.Update(Entity.Fdt);
            
            Entity.Frame = 1;
        }
        else
        {
            Entity.Frame = 0;
        }
    }
}
