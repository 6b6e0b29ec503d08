/*
 * Drives a small critter's on-screen behaviour. EntityInitialize builds a Spac animation state
 * machine from "mouse_new_animations", and its transitions follow the controller's State value.
 * Each Update rescales the run clip by movement speed, sets the 8-way facing and advances the
 * machine, and BeforeRender draws it. The damage, death and ground-hit callbacks add one-shot
 * sounds, death effects and blood splatters before handing on to the base controller.
 * EntityInitialize must run first, because every other method uses the state machine it creates.
 */
namespace Calratec.Entities.Controllers.MouseController;

using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

public class MouseController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine;

    public override void EntityInitialize()
    {
        // A missing asset aborts initialization with EntityInitializeException instead of leaving
        // the state machine null for Update and BeforeRender.
        var spacOrNull = SpacDataBase.GetSpacOrNull("mouse_new_animations");
        if (spacOrNull == null) throw new EntityInitializeException();
        // Every transition starts from Any, so the animation follows State directly: 0 shows idle,
        // 1 shows idle_tail, and both 2 and 3 share the run clip.
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac: spacOrNull,
            states: new State[]
            {
                new(IdleString, true, null, 1f, false),
                new("idle_tail", false, null, 1f, false),
                new(RunString, true, null, 1.3f, false),
            },
            transitions: new Transition[]
            {
                new(TransitionPosition.Any, IdleString, () => State == 0, ""),
                new(TransitionPosition.Any, "idle_tail", () => State == 1, ""),
                new(TransitionPosition.Any, RunString, () => State is 2 or 3, ""),
            });
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var state = _animationStateMachine.CurrentState;
        // Only the run clip is rescaled, and State 2 and State 3 use different divisors so one
        // clip can match two movement speeds.
        if (state.StateName == "run")
        {
            switch (State)
            {
                // Distance per frame divided by frame time gives speed in units per second. For
                // example, 0.5 units in a 1/60 s frame is 30, and 30 / 38 / 1.3 gives a playback
                // rate of about 0.61.
                case 2: state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 38f/1.3f); break;
                // At the same 30 units per second, State 3 gives 30 / 92 ≈ 0.33, so this gait
                // needs more speed to reach the same playback rate.
                case 3: state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 92f); break;
            }
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // A hit that dealt no damage returns before base.OnDamaged, so it neither squeaks nor
        // reaches the base handler.
        if (damageResult.TotalDamageTaken <= 0) return;
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.Critter_Squeek);

        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.GoreSmall);

        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null!, CreatureDeathHandler.Size.Small, null);
        // Returning PlayedCustomSound reports that a death sound was already emitted here.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void OnHitTheGround()
    {
        // At 1 health or less, three splatters land at random offsets, each scaled by 1.5, around
        // the body; otherwise a single splatter lands exactly at the position.
        if (Entity.Health <= 1)
        {
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
        }
        else
        {
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position , ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
        }

        base.OnHitTheGround();
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
