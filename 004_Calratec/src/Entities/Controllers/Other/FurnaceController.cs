/*
 * Extends the basic furnace with an upgrade level read from blacksmith_upgrade_level. While State
 * is 1 it shows frame 1 and positions and updates a chimney smoke emitter for that level;
 * otherwise it shows frame 0. The level also widens which ores the furnace accepts beyond what the
 * base furnace allows.
 */
using System;
using System.Linq;
using DorleZa.Shared.Attributes;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("blacksmith_upgrade_level", 0)]
public class FurnaceController : BasicFurnaceController
{
    public int UpgradeLevel;
    
    private Particles.ParticleEmitter _emitterSmoke;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        UpgradeLevel = Parameters.GetInt("blacksmith_upgrade_level");
        _emitterSmoke = Database.ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke");
    }
    
    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);
        
        if (State == 1)
        {
            // The position is rebuilt every frame from the entity plus the building offset, so the
            // per-level offset below never accumulates. Levels other than 0, 1 or 2 keep this base
            // position.
            _emitterSmoke.Position = Entity.Position + GameModels.TempState.CurrentlyUpdatingBuildingOffset;
            switch (UpgradeLevel)
            {
                case 0:
                    _emitterSmoke.Position += new Microsoft.Xna.Framework.Vector3(-2,-8,56);
                    break;
                case 1:
                    _emitterSmoke.Position += new Microsoft.Xna.Framework.Vector3(-2,-8,64);
                    break;
                case 2:
                    _emitterSmoke.Position += new Microsoft.Xna.Framework.Vector3(0,-7,82);
                    break;
            }
            
            // The emitter only advances while the furnace is in state 1.
            _emitterSmoke.Update(Entity.Fdt);
            Entity.Frame = 1;
        }
        else
        {
            Entity.Frame = 0;
        }
        
    }

    public override bool CanCookEntity(Shared.Entity.EntityWrapper entity)
    {
        // Anything the base furnace accepts is accepted at every level.
        if (base.CanCookEntity(entity))
        {
            return true;
        }
        // Each level test applies only to its own ore: copper and tin at any level, iron and
        // silver from level 2, and gold from level 3.
        if (Shared.EntityIds.CopperOreGuids.Contains(entity.BaseGuid) || Shared.EntityIds.TinOreGuids.Contains(entity.BaseGuid) 
                                                                      || UpgradeLevel >= 2 && Shared.EntityIds.IronOreGuids.Contains(entity.BaseGuid)
                                                                      || UpgradeLevel >= 2 && Shared.EntityIds.SilverOreGuids.Contains(entity.BaseGuid)
                                                                      || UpgradeLevel >= 3 && Shared.EntityIds.GoldOreGuids.Contains(entity.BaseGuid))
        {
            return true;
        }

        return false;
    }
}
