/*
 * Drives a frog entity's sprite animation and its damage, death and landing effects.
 * EntityInitialize loads the "frog_new_animations" spac and builds a state machine whose
 * transitions read the inherited State value: 0 is idle, 1 or 2 is jump, 3 is tongue and 4 is
 * croak. Whatever sets State therefore picks the animation. Each frame, Update rescales the jump
 * to movement speed, sets facing and advances the machine, and BeforeRender draws it.
 * EntityInitialize must run before either of them.
 */
using Calratec.Combat;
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

namespace Calratec.Entities.Controllers.FrogController;

public class FrogController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private FootstepHandler _footstepHandler;

    public override void EntityInitialize()
    {
        State = 0;

        var spac = Database.SpacDataBase.GetSpacOrNull("frog_new_animations");
        if (spac == null)
        {
            // A missing spac aborts initialization with an exception, because Update and
            // BeforeRender use the state machine without any null check.
            throw new EntityInitializeException();
        }

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle", false),
                new State("croak", false),
                new State("jump", true),
                new State("tongue", false)
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "jump", () => State is 1 or 2),
                new Transition("*", "tongue", () => State == 3),
                new Transition("*", "croak", () => State == 4)
            ]
        );

        // Starts on idle to match the State of 0 set above.
        _animationStateMachine.SetState("idle");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _footstepHandler = new FootstepHandler(15F, "event:/creature/deer/deer_run");
    }

    public override void Update(GameTime gameTime)
    {
        var animation = _animationStateMachine.CurrentState;

        // timescale it if the current state is a jump
        if (animation.StateName == "jump")
        {
            // States 1 and 2 share the jump animation but use different divisors. DistanceWalked /
            // Fdt is this frame's speed, so at a speed of 60, State 1 plays at 60 / 30 = 2x and
            // State 2 plays at 60 / 70 ≈ 0.86x.
            if (State == 1)
            {
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30;
            }
            else if (State == 2)
            {
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 70;
            }
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        _animationStateMachine.Update(Entity, Entity.Fdt);

        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Hits that deal no damage return before the ribbit and before base.OnDamaged, so they
        // also skip the base handling.
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        Entity.EmitSoundOneShot("event:/creature/critters/frog_ribbit");
        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Small);

        // The gore sound above stands in for the default kill sound, which this flag asks the
        // caller to skip.
        return new OnKilledBehaviour
        {
            SkipDefaultKillSound = true
        };
    }

    public override void OnHitTheGround()
    {
        // At 1 health or less, a landing sprays three splatters, each at its own random offset
        // scaled by 1.5 around the position. Otherwise one splatter lands exactly at the position.
        if (Entity.Health <= 1.0F)
        {
            var offset = RandomHelper.NextVector2(SharedGlobals.Random).ToVector3Xy() * 1.5F;
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + offset, ParticleHelper.GroundBloodParticle.Spurt);

            offset = RandomHelper.NextVector2(SharedGlobals.Random).ToVector3Xy() * 1.5F;
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + offset, ParticleHelper.GroundBloodParticle.Spurt);

            offset = RandomHelper.NextVector2(SharedGlobals.Random).ToVector3Xy() * 1.5F;
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + offset, ParticleHelper.GroundBloodParticle.Spurt);
        }
        else
        {
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position, ParticleHelper.GroundBloodParticle.Spurt);
        }

        base.OnHitTheGround();
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
