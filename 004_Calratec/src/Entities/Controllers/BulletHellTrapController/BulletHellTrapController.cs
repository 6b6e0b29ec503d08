/*
 * Client animation for a statue trap. It builds an eight-state animation machine from the
 * "laser_statue_animations" data. Every transition fires from any state when State equals that
 * state's index, from 0 (idle_passive) to 7 (attack). So the visible animation simply mirrors the
 * server-set State. Each update advances the machine before the base update, and each render draws
 * it facing the entity's 8-way direction. Nothing is drawn while the entity is invisible.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.BulletHellTrapController;

public class BulletHellTrapController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine;

    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrCrash("laser_statue_animations");

        var states = new[]
        {
            new State("idle_passive", false, null, speed: 1),
            new State("idle_aggressive", false, null, speed: 1),
            new State("open_eyes", false, null, speed: 1),
            new State("close_eyes", false, null, speed: 1),
            new State("open_mouth", false, null, speed: 1),
            new State("close_mouth", false, null, speed: 1),
            new State("mouth_stay_open", false, null, speed: 1),
            new State("attack", true, null, speed: 1)
        };

        // The index order here must match the State numbers the server sends; reordering would
        // play the wrong animation for each state.
        var transitions = new[]
        {
            new Transition("*", "idle_passive", () => State == 0),
            new Transition("*", "idle_aggressive", () => State == 1),
            new Transition("*", "open_eyes", () => State == 2),
            new Transition("*", "close_eyes", () => State == 3),
            new Transition("*", "open_mouth", () => State == 4),
            new Transition("*", "close_mouth", () => State == 5),
            new Transition("*", "mouth_stay_open", () => State == 6),
            new Transition("*", "attack", () => State == 7)
        };
        _animationStateMachine = new(spac, states, transitions);
        _animationStateMachine.SetState("idle_passive");
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        // The default offset is applied after the arguments are assigned, because assigning them
        // replaces the arguments object.
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }
    
    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        // Returns before the direction update, so an invisible trap keeps its last facing until it
        // becomes visible again.
        if(!Entity.Visible) return;
        
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Draw(Entity);
    }
}
