/*
 * Animates a small scorpion from its creature state and plays its claw-snap effect and death
 * feedback. EntityInitialize throws EntityInitializeException when small_scorpion_animations is
 * missing; otherwise it builds the machine the other methods share. Update sets the walk speed
 * from movement for Walking and Aim, then updates direction and frame, and BeforeRender draws. VFX
 * messages 0 and 1 spawn a snap to the right or left of the facing.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Calratec.Combat;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class SmallScorpionController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    
    public override void EntityInitialize()
    {
        // Generate animation state machine
        Spac? animationCollection = SpacDataBase.GetSpacOrNull("small_scorpion_animations");
        if (animationCollection is null)
        {
            throw new Shared.Entity.EntityInitializeException();
        }

        _animationStateMachine = new EntitySpacAnimationStateMachine(animationCollection, [
            new State("idle", true),
            new State("walk", true),
            new State("attack")
        ], [
            new Transition("*", "idle", () => State == (int)CreatureState.Passive),
            new Transition("*", "walk", () => State is (int)CreatureState.Aim or (int)CreatureState.Walking),
            new Transition("*", "attack", () => State == (int)CreatureState.Attack),
        ]);
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }
    
    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        // With a ratio of 90, Walking gives TimeScale 90/50 = 1.8 and Aim gives 90/90 = 1.0. Other
        // states leave TimeScale as it was.
        switch (State)
        {
            case (int)CreatureState.Walking:
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 50f;
                break;
            case (int)CreatureState.Aim:
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 90f;
                break;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }
    
    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            // Message 0 is the right claw and 1 the left. Any other value does nothing here, and
            // base is not called.
            case 0 or 1:
            {
                const float offsetAngle = 0.5f;
                var angle = Entity.Direction.DirectionToAngle();
                var right = vfx == 0;
                var calcAngle = right ? offsetAngle : -offsetAngle;
                // The facing angle is turned by +0.5 for the right claw or -0.5 for the left, so
                // the two snaps land on opposite sides.
                angle = CandideMathHelper.TurnAngle(angle, calcAngle);
                var drawOffset = Vector3.Down * 10f;

                // Placed 18 units along the turned angle from the entity position and shifted by
                // (0, -10, 0). The right snap is rotated by π − 0.2, while the left one is rotated
                // by 0.2 and flipped, making the two mirror images.
                VfxPlayer.PlaySpacAnimation("vfx_crab_snap", "crab_snap", Entity.Position + angle.AngleToVector3() * 18 + drawOffset, new SpacRenderingArgs
                {
                    Scale = 0.6f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = right ? angle + MathF.PI - 0.2f : angle + 0.2f,
                    Flip = !right
                }, 1);
                break;
            }
        }
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore_small");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/scorpions/scorpion_die", 1.2f);
        
        // Passes the machine with Small size and no palette arguments.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Small);
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
