/*
 * Gives an entity a 640 by 640 fog patch centred on its position at initialization. The patch does
 * not follow later movement. It is advanced each update by the entity's frame time and added to
 * DeferredRenderer.ImmediateFogs before every render.
 */
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.Graphics;
namespace Calratec.Entities.Controllers.Legacy;

public class FogController : AbstractController
{
    public static readonly Vector2 FogArea = new(640, 640);

    public FogInstance Fog;

    public override void EntityInitialize()
    {
        Fog = new FogInstance
        {
            Base = FogBase.Shared,
            Area = FogArea,
            Position = Entity.Position.ToVector2(),
        };
        Fog.Initialize(24);
    }

    public override void Update(GameTime gameTime)
    {
        Fog.Update(Entity.Fdt);
    }

    public override void BeforeRender()
    {
        DeferredRenderer.ImmediateFogs.Add(Fog);
    }
}
