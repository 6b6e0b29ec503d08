/*
 * Loops through every frame of the entity's sprite sheet at the "fps" parameter rate, which
 * defaults to 10. Update advances a timer and BeforeRender turns it into a frame index.
 */
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("fps", 10f)]
public class SimpleAnimationController : VariableTextureController
{
    public float FramesPerSecond;

    public override void EntityInitialize()
    {
        // A random starting phase keeps instances from animating in step.
        Timer = Globals.ParticleRandom.NextSingle();
        FramesPerSecond = Parameters.GetFloat("fps", 10f);

        base.EntityInitialize();
    }

    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;
        
        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        // With Timer 2.35, fps 10 and a 4 x 4 sheet, 23.5 % 16 is 7.5, which truncates to frame 7.
        Entity.Frame = (int)((Timer * FramesPerSecond) % (Entity.SpriteSheet.RowCount * Entity.SpriteSheet.ColumnCount));
    }
}
