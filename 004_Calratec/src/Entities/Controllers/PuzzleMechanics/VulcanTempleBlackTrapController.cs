/*
 * Shows or hides a trap entity by state. Off makes it visible, and On hides it, playing a rock
 * smash sound only if it was visible.
 */
using Calratec.Sound;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class VulcanTempleBlackTrapController : AbstractController
{
    public override void EntityInitialize()
    {
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        
        switch (state)
        {
            case (int)BlackTrapState.Off:
                Entity.Visible = true;
                break;
            
            case (int)BlackTrapState.On:
                // Checking Visible instead of comparing State means repeated On updates, or an On
                // arriving while already hidden, make no sound.
                if (Entity.Visible)
                {
                    Entity.EmitSoundOneShot("event:/hits/destruction/rock_smash");
                }

                Entity.Visible = false;
                break;
        }
    }
}
