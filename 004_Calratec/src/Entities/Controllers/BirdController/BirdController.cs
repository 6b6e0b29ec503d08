/*
 * Drives the bird's animation from the controller's integer State. The animation state machine is
 * built from the "bird_animations" sprite data and has four states, and each transition fires when
 * State equals the matching BirdState value, so whatever sets State picks the animation.
 * EntityInitialize must run first, because Update, BeforeRender and OnKilled all use the state
 * machine it creates. Each Update points the animation at the entity's facing before advancing it,
 * BeforeRender draws it, and damage and death add squeak, gore and death effects.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.SpacSystem;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using ObteRa.Entities.ControllerSets.Bird;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.BirdController;

/// <summary>
/// Controller for bird enemy. Controls the states and animations for the bird.
/// </summary>
public class BirdController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    public override void EntityInitialize()
    {
        // Create animation state machine with idle, hop, fly, and peck states
        var spac = SpacDataBase.GetSpacOrNull("bird_animations");
        // Missing sprite data stops initialization with an exception instead of leaving the state
        // machine null for the later calls.
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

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
                // Transitions based on state
                new("*", "idle", () => State == (int)BirdState.Idle),
                new("*", "hop", () => State == (int)BirdState.Hop),
                new("*", "fly", () => State == (int)BirdState.Fly),
                new("*", "peck", () => State == (int)BirdState.Peck),
            });

        // Starts in idle; a later Update switches animation once State holds a different BirdState
        // value.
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
        // The facing is set just before this, so the frame advances in the current direction,
        // stepped by the entity's frame delta.
        _animationStateMachine.Update(Entity, Entity.Fdt);

        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Zero or negative damage returns before base.OnDamaged, so the base handling is skipped
        // for such hits.
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // only squeek if not dying
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            Entity.EmitSoundOneShot("event:/creature/critters/critter_squeek");
        }

        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Play custom bird death sound
        Entity.EmitSoundOneShot("event:/creature/critters/critter_squeek");
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
        
        // Tells the caller that the death sound was already played here.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
