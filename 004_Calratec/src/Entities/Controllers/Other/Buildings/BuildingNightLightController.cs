/*
 * Gives a building a warm light each frame and lets the time system adjust it for the time of day.
 */
using Calratec.GameModels.Managers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.Buildings;

public class BuildingNightLightController : AbstractController
{
    private Vector3 _lightSourceColor;
    
    public override void EntityInitialize()
    {
        _lightSourceColor = Entity.LightSourceColor;
    }

    public override void Update(GameTime gameTime)
    {
        Entity.LightSourceColor = _lightSourceColor;
        // The fixed colour (255, 154, 71) / 255, scaled by 4, is written every frame before the
        // time-based adjustment, so that adjustment always starts from the same base.
        Entity.LightSourceColor = new Vector3(255, 154, 71) / 255 * 4;
        TimeSystem.UpdateTimeBasedLight(Entity);
        Entity.LightSourceHardness = 0.5f;
    }
}
