/*
 * Furnace variant that adds chimney smoke. While the base controller's State is 1, it shows frame
 * 1 and advances a smoke emitter; otherwise it shows frame 0 and the smoke stops updating.
 */
namespace Calratec.Entities.Controllers.Other;

using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Database;
using GameModels;
using Microsoft.Xna.Framework;
using Particles;


[ControllerParameter("pottery_upgrade_level", 0)]
public class PotteryFurnaceController : BasicFurnaceController
{
    private ParticleEmitter _emitterSmoke;
    public int UpgradeLevel = 0;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        UpgradeLevel = Parameters.GetInt("pottery_upgrade_level", 0);
        _emitterSmoke = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke");
        // Particles spawn anywhere inside an 8 by 8 by 4 box.
        _emitterSmoke.SpawnArea = new CubeSpawnArea(new Vector3(8, 8, 4), DorleZa.Shared.Models.Particle.SpawnArea.RectanglePositioning.Volume);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (State == 1)
        {
            // Smoke starts at the entity plus the current building offset, then shifts by a
            // chimney offset for upgrade levels 0 and 1; other levels get no shift.
            _emitterSmoke.Position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset;
            switch (UpgradeLevel)
            {
                case 0:
                    _emitterSmoke.Position += new Vector3(1, -10, 56);
                    break;
                case 1:
                    _emitterSmoke.Position += new Vector3(0, -9, 56);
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
