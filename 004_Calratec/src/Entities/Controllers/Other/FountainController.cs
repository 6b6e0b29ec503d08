/*
 * Animates a fountain by cycling four frames, ten per unit of Timer. Each fountain starts at a
 * random Timer offset, so Timer 0.75 gives 7.5 % 4 and frame 3.
 */
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class FountainController : AbstractController
{
    public override void EntityInitialize()
    {
        Timer = Globals.ParticleRandom.NextSingle();
    }

    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;
    }

    public override void BeforeRender()
    {
        Entity.Frame = (int)((Timer * 10) % 4);
    }
}
