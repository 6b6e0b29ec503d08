/*
 * Bird controller that runs a task queue and picks animations from the entity's motion rather than
 * from State. EntityInitialize registers three task generators by name, each wrapping a new task
 * in QueueTask. It then builds a four-state animation state machine whose transitions test
 * velocity magnitude and height above the floor. Update sets the facing and advances the state
 * machine before the base update, BeforeRender draws it, and OnKilled plays only a gore sound and
 * asks the caller to skip its default kill sound.
 */
using System.Collections.Generic;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.SpacSystem;
using Shared.Entity;
using Shared.Entity.Base;
using ObteRa.Entities.ControllerSets.Bird;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace Calratec.Entities.Controllers.BirdController;

/// <summary>
/// Controller for bird enemy. Controls the states and animations for the bird.
/// </summary>
public class OldBirdController : EntityControllerBase
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    public override void EntityInitialize()
    {
        // A fresh dictionary and queue are made on every initialization, so any earlier generators
        // and queued tasks are replaced. The generators below must be registered after this.
        TaskGenerators = new Dictionary<string,
            System.Func<ControllerActionArgs, System.Action<TaskStatus>, AbstractControllerTask>>();
        Tasks = new Queue<AbstractControllerTask>();
        // Each generator takes controller action args and a completion callback and enqueues a new
        // task; the string keys are the names under which these tasks are looked up.
        TaskGenerators.Add("WanderingTask",
            (args, onTaskDone) => QueueTask(new Bird_WanderingTask(this, args, onTaskDone)));
        TaskGenerators.Add("IdleTask", (args, onTaskDone) => QueueTask(new Bird_IdleTask(this, args, onTaskDone)));
        // Flee task will handle the behavior of fleeing from player and other threats
        TaskGenerators.Add("FleeTask", (args, onTaskDone) => QueueTask(new FleeFromThreatTask(this, args, onTaskDone)));

        // Create animation state machine with idle, hop, fly, and peck states
        var spac = SpacDataBase.GetSpacOrCrash("bird_animations");

        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            new[]
            {
                new State("idle"),
                new State("hop"),
                new State("fly"),
                new State("peck"),
            },
            new Transition[]
            {
                // Hop state transitions
                new("idle", "hop", () =>
                {
                    // Speed bands used by the transitions: below 0.5 counts as still, 0.5 to 20 as
                    // hopping, and above 20 as flying. For example, speed 10 moves idle to hop,
                    // and speed 25 moves idle or hop to fly.
                    var speed = Entity.Velocity.Length();
                    return speed > 0.5f && speed <= 20;
                }),
                new("hop", "idle", () => Entity.Velocity.Length() < 0.5f),

                // Fly state transitions
                new("idle", "fly", () => Entity.Velocity.Length() > 20 || State == (int)BirdState.Hop),
                new("hop", "fly", () => Entity.Velocity.Length() > 20 || Entity.PositionZ > 1),
                new("fly", "hop", () => Entity.Velocity.Length() < 20 || Entity.PositionZ <= 0),
                new("fly", "idle", () => Entity.Velocity.Length() <= 0.5f),
            });

        _animationStateMachine.SetState("idle", false);

        // set this here, doesnt need to be set everytime in update
        Entity.UsesSpac = true;

        // Setup rendering args
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        // Update animation direction
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionToIntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Play custom bird death sound
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        
        // No death effect is played here; the flag only suppresses the default kill sound, with
        // the gore sound above standing in for it.
        return new OnKilledBehaviour
        {
            SkipDefaultKillSound = true
        };
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
