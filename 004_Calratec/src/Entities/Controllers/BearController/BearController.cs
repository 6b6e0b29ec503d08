/*
 * Drives the client-side presentation of a bear. EntityInitialize builds an animation state
 * machine whose states follow the integer State. Each frame, Update sets the facing, scales walk
 * and run playback to movement speed, plays footstep sounds and spawns dust puffs while running.
 * Server messages reach ReceiveEntityVfxMessage for claw and bite effects, OnDamaged and OnKilled
 * add hurt and death sounds and the death effect, and BeforeRender draws the current animation.
 * EntityInitialize must run first, since the other methods use the state machine it creates.
 */
using System;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
namespace Calratec.Entities.Controllers.BearController;

using DeathHelper = Calratec.Combat.DeathHelper;

public class BearController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private TileBasedFootstepHandler _footstepHandler = null!;
    /// <summary>
    /// Seconds accumulated while the run animation plays; going above 0.5 triggers DoFootstep,
    /// which resets it. Outside run it keeps its value.
    /// </summary>
    private float _footstepTimer = 0;
    public ParticleEmitter? DustParticleEmitter = null;
    
    public override void EntityInitialize()
    {
        // The field is nullable and DoFootstep checks it, so without an emitter a running bear
        // simply spawns no dust.
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");

        // A missing animation set aborts initialisation with EntityInitializeException instead of
        // leaving the state machine unset.
        var spac = SpacDataBase.GetSpacOrNull("bear_new_animations") ?? throw new EntityInitializeException();
        // State values 0 to 4 select idle, walk, run, attack and bite; only the three movement
        // states carry true in their definitions.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, 
            [
                new("idle", true),
                new("walk", true),
                new("run", true),
                new("attack", false),
                new("bite", false)
            ],
            [
                new("*", "idle", () => State == 0, ""),
                new("*", "walk", () => State == 1, ""),
                new("*", "run", () => State == 2),
                new("*", "attack", () => State == 3),
                new("*", "bite", () => State == 4),
            ]);
        // Starts in idle before the first Update evaluates any transition.
        _animationStateMachine.SetState("idle", false);

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        
        _footstepHandler = new TileBasedFootstepHandler(17);
    }
        
    public override void Update(GameTime gameTime)
    {
        ISpacAnimationState currentState = _animationStateMachine.CurrentState;

        // Facing is converted to an eight-way index every frame before the machine updates, so the
        // drawn sprite follows turns at once.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        switch (currentState.StateName)
        {
            case "walk":
                // DistanceWalked over Fdt is speed in units per second, so walk plays at normal
                // rate at 32: moving 0.8 units in a 1/60 s frame gives 48 units/s and a TimeScale
                // of 1.5, while standing still gives 0.
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 32;
                _footstepHandler.PlayFootstepSound(Entity);
                break;

            case "run":
                // Run uses 123 as its reference speed, so moving 123 units/s plays it at rate 1.
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 123;
                _footstepHandler.PlayFootstepSound(Entity);
                break;
        }

        if (currentState.StateName == "run")
        {
            // Dust is timed apart from the footstep sound: after more than half a second of
            // running, DoFootstep spawns a puff and resets the timer, giving about two puffs per
            // second.
            _footstepTimer += Entity.Fdt;
            if (_footstepTimer > 0.5f)
            {
                DoFootstep();
            }
        }
        
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    /// <summary>
    /// Spawns AmountSpawned (2) dust particles 15 units along Y from the bear; with no emitter it
    /// returns before resetting the timer.
    /// </summary>
    public void DoFootstep()
    {
        if (DustParticleEmitter == null)
            return;
        
        _footstepTimer = 0;
        DustParticleEmitter.AmountSpawned = 2;
        DustParticleEmitter.Position = Entity.Position + new Vector3(0, 15, 0); 
            
        for (int i = 0; i < DustParticleEmitter.AmountSpawned; i++)
        {
            // A negative index means no particle could be spawned, so the remaining spawns are
            // skipped.
            int particleIndex = DustParticleEmitter.SpawnParticle();
            if (particleIndex < 0)
            {
                break;
            }
            DustParticleEmitter.SetParticleProperties(particleIndex); 
        }
    }

    /// <summary>
    /// vfx 0 and 1 are mirrored claw swipes, 2 is a bite with its sound, and any other value only
    /// reaches the base handler.
    /// </summary>
    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        var angle = Entity.Direction.DirectionToAngle();
        var dir = Entity.Direction.DirectionTo8IntDirection();
        // flip is true for eight-way indices 3, 4 and 5; swipe 0 uses the opposite flip to swipe
        // 1, so the two swipes are mirror images.
        bool flip = dir is >= 3 and <= 5;
        switch (vfx)
        {
            case 0:
                // The effect sits 32 units ahead along the facing angle and 10 units along
                // Vector3.Down, rotated a quarter turn less than the facing angle.
                VfxPlayer.PlaySpacAnimation("vfx_claw", "claw_swipe",
                    Entity.Position + angle.AngleToVector3() * 32 + Vector3.Down * 10, 
                    new SpacRenderingArgs
                    {
                        Scale = 0.7f,
                        Is3D = false,
                        Horizontal3DPlane = true,
                        TintColor = Vector4.One,
                        AllowAngleOverride = true,
                        Angle = angle - MathF.PI / 2,
                        Flip = !flip,
                    }, 2f
                );
                break;
            
            case 1:
                VfxPlayer.PlaySpacAnimation("vfx_claw", "claw_swipe",
                    Entity.Position + angle.AngleToVector3() * 32 + Vector3.Down * 10, 
                    new SpacRenderingArgs
                    {
                        Scale = 0.7f,
                        Is3D = false,
                        Horizontal3DPlane = true,
                        TintColor = Vector4.One,
                        AllowAngleOverride = true,
                        Angle = angle - MathF.PI / 2,
                        Flip = flip
                    }, 2f
                );
                break;
            
            case 2:
                Entity.EmitSoundOneShot("event:/creature/generic beast/beast_bite_large", 1);
                // Unlike the swipes, the bite keeps its own orientation because angle override is
                // off.
                VfxPlayer.PlaySpacAnimation("vfx_bear_bite", "bear_bite",
                    Entity.Position + angle.AngleToVector3() * 32 + Vector3.Down * 10, 
                    new SpacRenderingArgs
                    {
                        Scale = 1f,
                        Is3D = false,
                        Horizontal3DPlane = true,
                        TintColor = Vector4.One,
                        AllowAngleOverride = false
                    }, 1);
                break;
            
            default:
                break;
        }
        
        base.ReceiveEntityVfxMessage(vfx);
    }
    
    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    { 
        // Zero or negative damage returns before base.OnDamaged runs.
        if (damageResult.TotalDamageTaken <= 0) return;

        // The hurt sound plays only for hits above 1 that leave Health minus the damage above
        // zero: at Health 10, 4 damage plays it and 10 damage does not, leaving the death sound to
        // OnKilled.
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            Entity.EmitSoundOneShot("event:/creature/bear/bear_hurt");
        }

        base.OnDamaged(damageResult);
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/bear/bear_die");
        
        VfxPlayer.HandleCreatureDeath(
            Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Large);
        
        // Reports that a custom death sound has already been played.
        return OnKilledBehaviour.PlayedCustomSound;
    }
    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
