/*
 * Shows a pressure plate's state. PressurePlateState.Off shows frame 4, On shows frame 5, and any
 * other value keeps the current frame. A lever sound plays when the raw value changes.
 */
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class PressurePlateController : AbstractController
{
    public override void EntityInitialize()
    {
    }

    public override void OnServerSetState(int state)
    {
        Entity.Frame = state switch
        {
            (int)PressurePlateState.Off => 4,
            (int)PressurePlateState.On => 5,
            _ => Entity.Frame
        };

        // State is compared before base runs, so it still holds the previous value. The sound is
        // chosen from the raw values 0 and 1 rather than from the enum members used for the frame.
        if (State != state)
        {
            switch (state)
            {
                // Lever off
                case 0:
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_off");
                    break;
                // Lever on
                case 1:
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_on");
                    break;
            }
        }
        base.OnServerSetState(state);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
    }
}
