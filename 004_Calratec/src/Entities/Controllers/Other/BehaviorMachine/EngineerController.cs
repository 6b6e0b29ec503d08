/*
 * Animates the engineer creature and plays its sounds when it is hurt or dies. State 0, 1 and 2
 * select the idle, walk and attack clips through wildcard transitions. Each frame, the walk clip's
 * speed follows the distance moved, and the facing is set before the machine advances. On death,
 * the shared handler receives static break-apart settings that use a sprite sheet of engineer
 * parts.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class EngineerController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine;

    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrCrash("engineer_animations");
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            [
                new State("idle", true),
                new State("walk", true, 0.7f),
                new State("attack", false)
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "attack", () => State == 2),
            ]);
        
        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;

        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var curState = _animationStateMachine.CurrentState;
            // Only the walk clip is rescaled; for example, 0.9 units in a 1/60 s frame gives 0.9 /
            // (1/60) / 54 = 1.0, normal speed.
            if (State == 1)
            {
                //this indirectly sets the animation's speed
                curState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 54;
            }
        // Facing is set before Update so the current frame is drawn in the new direction.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    /// <summary>
    /// Loaded once for the type and shared by every engineer through DeathPartsArgs.
    /// </summary>
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/engineer/engineer_parts", 32, 32);
    /// <summary>
    /// Static settings passed to VfxPlayer.HandleCreatureDeath; RollFrames lists frames 0 to 7 of
    /// the 32x32 parts sheet.
    /// </summary>
    private static readonly Combat.DeathHelper.DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new Vector3(0, 7, 6),
        RandomizeFrames = true,
        RollFrames = [0, 1, 2, 3, 4, 5, 6, 7],
    };
    
    public override void OnDamaged(DamageResult damageResult)
    {
        // Hits of zero or negative damage return before base.OnDamaged, so the base handler never
        // sees them.
        if(damageResult.TotalDamageTaken <= 0) return;
        base.OnDamaged(damageResult);
        // The hurt sound needs more than 1 damage and Health minus that damage above 0. With
        // Health 10, a hit of 4 plays it and a hit of 10 does not; the lethal case is left to
        // OnKilled's own sounds.
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/engineers/engineer_hurt");
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore_small");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/engineers/engineer_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, deathPartsArgs: DeathPartsArgs);
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
