/*
 * Shows the platform's state as a frame: state 0 shows frame 0, state 1 shows frame 1, and states
 * 2 and 3 both show frame 2.
 */
using DorleZa.Shared.Attributes;
using Calratec.Graphics;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class VulcanOfferingPlatformController : AbstractController
{

    public override void EntityInitialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Any other state leaves the current frame unchanged.
        switch (State)
        {
            case 0:
                Entity.Frame = 0;
                return;
            case 1:
                Entity.Frame = 1;
                return;
            case 2:
            case 3:
                Entity.Frame = 2;
                return;
        }
    }
}
