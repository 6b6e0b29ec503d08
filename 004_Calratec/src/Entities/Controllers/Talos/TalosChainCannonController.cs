/*
 * Plays the chain cannon's animation and sounds from the server-set State: 1 starts charging, a
 * change from 1 back to 0 plays the shot, and the animation then returns to idle. Sounds fire on
 * State edges, found by comparing with the value from the previous frame.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Talos;

public class TalosChainCannonController : AbstractController
{
    public EntitySpacAnimationStateMachine AnimationStateMachine;
    /// <summary>
    /// State from the previous Update, used only to detect edges; starts at 0.
    /// </summary>
    private int _previousState;

    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrCrash("boss/talos/chain_cannon");
        // Charging begins only when State is 1, and the shot only when State returns to 0. The
        // shoot animation plays at half speed, and its transition to idle has no condition.
        AnimationStateMachine = new(spac,
            new[]
            {
                new State("idle", false),
                new State("charging", false),
                new State("shoot", false, timeScale: 0.5f)
            },
            new []
            {
                new Transition("idle", "charging", () => State == 1),
                new Transition("charging", "shoot", () => State == 0),
                new Transition("shoot", "idle", () => true)
            });
        AnimationStateMachine.SetState("idle");
        AnimationStateMachine.Args = SpacRenderingArgs.Default;
        // Shifts the drawing 32 along Z and gives it a depth offset of 16 on top of the default
        // arguments.
        AnimationStateMachine.Args.Offset.Z += 32;
        AnimationStateMachine.Args.DepthOffset = 16;
        Entity.UsesSpac = true;
    }

    public override void Update(GameTime gameTime)
    {
        AnimationStateMachine.Update(Entity.Fdt);
        AnimationStateMachine.CurrentDirection = VectorExtension.DirectionTo8IntDirection(Entity.Direction);

        // The charge sound plays once when State becomes 1. The shot sound plays only when State
        // falls from 1 straight to 0.
        if (_previousState != 1 && State == 1)
        {
            SoundPlayer.Play3DEventOneShot("event:/creature/Talos/talos_cannon_charge", Entity.Position, 1,1);
        }
        
        if (_previousState == 1 && State == 0)
        {
            SoundPlayer.Play3DEventOneShot("event:/creature/Talos/talos_cannon_shoot", Entity.Position, 1,1);
        }
        
        _previousState = State;
    }

    public override void BeforeRender()
    {
        AnimationStateMachine.Draw(Entity);
    }
}
