/*
 * Presents a wolf creature on the client. On initialization it loads a dust emitter and the wolf's
 * spac animations, builds a three-state animation machine whose transitions follow the
 * controller's State value, and creates a footstep sound handler. Each Update rescales the walk
 * animation from distance walked, plays footsteps, advances the machine and turns it to one of
 * eight directions. On death the machine goes to the creature death VFX. EntityInitialize must run
 * first, because Update and BeforeRender dereference the machine and the handler with the
 * null-forgiving operator.
 */
using Calratec.Entities.Animations;
using Calratec.Database;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.SpacSystem;
using DorleZa.Shared.Helpers;
using Shared.Entity;
using Shared.Entity.Base;
using Calratec.Graphics.VFX;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.AlphaWolfController;

public class AlphaWolfController : AbstractController
{
    private EntitySpacAnimationStateMachine? _animationStateMachine;
    private FootstepHandler? _footstepHandler;
    public ParticleEmitter? DustParticleEmitter;

    private float _footstepTimer;

    public override void EntityInitialize()
    {
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");
        var spac = SpacDataBase.GetSpacOrNull("wolf_new_animations");
        // Without the animation set the controller cannot work, so initialization fails instead of
        // leaving the machine null.
        if (spac == null)
            throw new EntityInitializeException();
        
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
        {
            new("idle", true),
            new("walk", true),
            new("run", true),
        }, new Transition[]
        {
            new("*", "idle", () => State == (int)EnemyState.Idle),
            new("*", "walk", () => State == (int)EnemyState.Walking),
            new("*", "run", () => State == (int)EnemyState.ChasingTarget),
        });

        // Starts in idle so the machine has a current state before the first Update reads
        // CurrentState.
        _animationStateMachine.SetState("idle", resetTimer: false);

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Replaces the whole Offset that the default-offset call just set, so only this value
        // applies.
        _animationStateMachine.Args.Offset = new Vector3(0, 11, 0);
        
        _footstepHandler = new FootstepHandler(6, "event:/creature/wolf/wolf_run");
    }

    public override void Update(GameTime gameTime)
    {
        _footstepTimer += Entity.Fdt;
        var currentState = _animationStateMachine!.CurrentState;
        // Only walk is rescaled. Run and idle keep whatever TimeScale they already have.
        if (currentState.StateName != "run")
        {
            if (currentState.StateName == "walk")
            {
                // A rate of DistanceWalked per Entity.Fdt equal to 60 plays at normal speed. For
                // example, 1.5 over an Fdt of 1/60 gives 90 / 60 = 1.5.
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60;
            }
        }
        _footstepHandler!.PlayFootstepSound(Entity);

        _animationStateMachine.Update(Entity, Entity.Fdt);
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        base.Update(gameTime);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine!.Draw(Entity);
    }
}
