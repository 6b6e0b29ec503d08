/*
 * Shows a wolf driven by the controller's State. A state machine built on "wolf_new_animations"
 * shows idle, walk or run. Update rescales the walk and run clips by speed, and each of those
 * animations runs its own footstep handler. A bite VFX message plays a bite sound and a flat bite
 * animation placed in front of the wolf and rotated to its facing. Damage plays a hurt sound only
 * for non-lethal hits above 1, and death plays two sounds and triggers medium-size creature death
 * effects.
 */
namespace Calratec.Entities.Controllers.WolfController;

using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

public class WolfController : AbstractController
{


    private readonly string _walkFootstepName = FmodFmodSounds.WolfRun;
    private readonly float _walkFootstepTime = 12f;
    private readonly string _runFootstepName = FmodFmodSounds.WolfRun;
    private readonly float _runFootstepTime = 3f;
    
    private EntitySpacAnimationStateMachine _animationStateMachine;
    private FootstepHandler _walkFootstepHandler;
    private FootstepHandler _runFootstepHandler;
    public ParticleEmitter DustParticleEmitter;

    private float _footstepTimer;

    public override void EntityInitialize()
    {
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");

        var spacOrNull = SpacDataBase.GetSpacOrNull("wolf_new_animations");
        if (spacOrNull == null) throw new EntityInitializeException();
        // State 0 shows idle, State 1 shows walk and State 2 shows run, and each can be reached
        // from any state.
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac: spacOrNull,
            states: new State[]
            {
                new(IdleString, true, null, 1f, false),
                new(RunString, true, null, 1f, false),
                new(WalkString, true, null, 1f, false)
            },
            transitions: new Transition[]
            {
                new(TransitionPosition.Any, IdleString, () => State == 0, ""),
                new(TransitionPosition.Any, WalkString, () => State == 1, ""),
                new(TransitionPosition.Any, RunString, () => State == 2, "")
            });
        _animationStateMachine.SetState(IdleString, false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // This is assigned after SetDefaultEntityOffset, so the fixed 11-unit vertical offset is
        // the last value written to Offset.
        _animationStateMachine.Args.Offset = new Vector3(0, 11, 0);
        
        // Both handlers use the same sound name; walk passes the 12f field and run passes 35f
        // directly.
        _walkFootstepHandler = new FootstepHandler(_walkFootstepTime, _walkFootstepName);
        _runFootstepHandler = new FootstepHandler(35f, _runFootstepName);
    }

    public override void Update(GameTime gameTime)
    {
        _footstepTimer += Entity.Fdt;
        var state = _animationStateMachine.CurrentState;
        // The switch uses the animation name, so each footstep handler plays only while its own
        // animation is showing. For example, 0.6 units in a 1/60 s frame is 36 units per second,
        // which gives 36 / 43 ≈ 0.84 when walking or 36 / 108 = 0.33 when running.
        switch (state.StateName)
        {
            case "walk":
                state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 43f);
                _walkFootstepHandler.PlayFootstepSound(Entity, volume: 1f);
                break;
            case "run":
                state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 108f);
                _runFootstepHandler.PlayFootstepSound(Entity, volume: 1f);
                break;
        }

        _animationStateMachine.Update(Entity, Entity.Fdt);
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        
        base.Update(gameTime);
    }

    
    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx == EntityConstants.VfxBite)
        {
            SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.Beast_Bite_Medium);
            var intDirection = Entity.Direction.DirectionTo8IntDirection();
            // For 8-way indices 3, 4 and 5 the bite sprite is mirrored; the Angle below subtracts
            // a quarter turn (π/2) from the facing angle.
            var flip = intDirection is 3 or 4 or 5;
            // The effect is attached to the entity and offset 20 units along the facing direction
            // and 7.5 units along negative Up.
            VfxPlayer.PlaySpacAnimation("vfx_bite", "bite", Entity, new SpacRenderingArgs()
            {
                Scale = 1,
                Is3D = false,
                Horizontal3DPlane = true,
                TintColor = Vector4.One,
                AllowAngleOverride = false,
                Angle = Entity.Direction.DirectionToAngle() - 1.5707963267948966192313216916398f,
                Flip = flip,
                Offset = Entity.Direction.DirectionToVector3()*20 + Vector3.Up * -7.5f,
            }, 1);
        }
        
        // Base handling runs for every VFX message, including the bite.
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;
        // The hurt sound needs damage above 1 and Health minus that damage still above zero. At 10
        // health, a 4-damage hit plays it because 6 remains, but a 10-damage hit does not.
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.WolfHurt);
        }

        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.WolfDie);
        // Two sounds play together: the wolf's death sound and a gore event addressed by its event
        // path.
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore");

        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null!, CreatureDeathHandler.Size.Medium, null);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
