/*
 * Runs a wolf with its own named task queue and animation transitions that follow velocity rather
 * than a State value. EntityInitialize registers task factories by name, each of which queues a
 * wolf task bound to this controller. It also builds an idle, walk and run state machine whose
 * transitions read speed and the Stealth component. Update advances a footstep timer, plays
 * footstep sound, scales walk playback and steps the machine. OnServerSetState reacts to server
 * state codes with sounds, a bite effect and the public IsAttacking and IsHowling flags, and
 * CreateImGui shows the current animation and attack flag.
 */
namespace Calratec.Entities.Controllers.WolfController;

using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities.CommonTasks;
using ObteRa.Entities.ControllerSets.Wolf;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

public class OldWolfController : EntityControllerBase
{


    /// <summary>
    /// Set by the StartWolfAttack state and cleared by the Patrol state in OnServerSetState.
    /// </summary>
    public bool IsAttacking;
    /// <summary>
    /// Set by the Howl state and cleared by the Patrol state in OnServerSetState.
    /// </summary>
    public bool IsHowling;

    private EntitySpacAnimationStateMachine _animationStateMachine;
    private bool _isDiagonal;
    private int _oldDirection = 0;
    private FootstepHandler _footstepHandler;
    public ParticleEmitter DustParticleEmitter;

    /// <summary>
    /// Seconds since DoFootstep last reset it; run-state footsteps require a value above 0.5.
    /// </summary>
    private float _footstepTimer;

    public override void EntityInitialize()
    {
        IsAttacking = false;
        IsHowling = false;
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");

        // Both collections are replaced with new instances, so anything registered or queued
        // before initialization is dropped.
        TaskGenerators = new Dictionary<string, Func<ControllerActionArgs, System.Action<TaskStatus>, AbstractControllerTask>>();
        Tasks = new Queue<AbstractControllerTask>();
        
        TaskGenerators.Add("WanderingTask", (args, onTaskDone) => QueueTask(new WanderingTask(this, args, onTaskDone)));
        // The IdleTask and HowlTask names both produce a Wolf_HowlTask.
        TaskGenerators.Add("IdleTask", (args, onTaskDone) => QueueTask(new Wolf_HowlTask(this, args, onTaskDone)));
        TaskGenerators.Add("ApproachTask", (args, onTaskDone) => QueueTask(new Wolf_ApproachTask(this, args, onTaskDone)));
        TaskGenerators.Add("AttackSingleTarget1Task", (args, onTaskDone) => QueueTask(new Wolf_AttackTask(this, args, onTaskDone)));
        TaskGenerators.Add("HowlTask", (args, onTaskDone) => QueueTask(new Wolf_HowlTask(this, args, onTaskDone)));
        
        var spacOrNull = SpacDataBase.GetSpacOrNull("wolf_new_animations");
        if (spacOrNull == null) throw new EntityInitializeException();
        // The transitions form a chain in which idle and run connect only through walk. A wolf at
        // speed 50 moves from idle to walk (above 0.5) and then, unless it has the Stealth
        // component, from walk to run (above 40). Dropping to 30 returns it from run to walk, and
        // at 0.5 or below it goes from walk to idle. A stealthed wolf stays in walk at any speed.
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac: spacOrNull,
            states: new State[]
            {
                new("idle", true, null, 1f, false),
                new("run", true, null, 1f, false),
                new("walk", true, null, 1f, false),
            },
            transitions: new Transition[]
            {
                new("idle", "walk", () => Entity.Velocity.Length() > 0.5, ""),
                new("walk", "run", () => Entity.Velocity.Length() > 40f && !Entity.Mask.HasFlags(Component.Stealth), ""),
                new("run", "walk", () => Entity.Velocity.Length() <= 40f, ""),
                new("walk", "idle", () => Entity.Velocity.Length() <= 0.5, ""),
            });
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // This is assigned after SetDefaultEntityOffset, so the fixed 11-unit vertical offset is
        // the last value written to Offset.
        _animationStateMachine.Args.Offset = new Vector3(0, 11, 0);
        
        _footstepHandler = new FootstepHandler(6, FmodFmodSounds.WolfRun);
    }

    public override void Update(GameTime gameTime)
    {
        _footstepTimer += Entity.Fdt;
        var state = _animationStateMachine.CurrentState;
        if(state.StateName == "run")
        {
            // A footstep needs nonzero velocity and more than half a second since the last reset.
            if(Entity.Velocity.Length() > 0 && _footstepTimer > 0.5f)
            {
                DoFootstep();
            }
        }
        else if(state.StateName == "walk")
        {
            // Walk playback tracks speed, so 30 units per second gives 30 / 60 = 0.5.
            state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 60f);
        }

        // The footstep handler is called every frame in every animation state, including idle.
        _footstepHandler.PlayFootstepSound(Entity, 1f);
        var intDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        _animationStateMachine.CurrentDirection = intDirection;
        
        base.Update(gameTime);
    }

    public void DoFootstep()
    {
        // Without an emitter the timer is never reset, so the run branch in Update keeps calling
        // this method every frame.
        if (DustParticleEmitter == null) return;

        _footstepTimer = 0;
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.Generic_Beast_Hurt, 0.6f, 1f);
        return true;
    }

    public override void OnServerSetState(int state)
    {
        switch (state)
        {
            case EntityConstants.EntityState.Aggro:
                SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.Generic_Beast_Aggro, 0.6f, 1f);
                break;
            case EntityConstants.EntityState.Howl:
                IsHowling = true;
                SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.WolfHowl, 0.6f, 1f);
                // Zeroing the velocity stops the wolf, and the velocity-based transitions then
                // step down through walk to idle.
                Entity.Velocity = Vector3.Zero;
                break;
            case EntityConstants.EntityState.StartBiteAttack:
                SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.Generic_Beast_Attack, 0.6f, 1f);
                var angle = Entity.Direction.DirectionToAngle();
                // The bite effect is placed 24 units ahead along the facing angle and drawn flat
                // on the horizontal plane.
                VfxPlayer.PlaySpacAnimation("vfx_bite", "bite", Entity.Position + angle.AngleToVector3()*24, new SpacRenderingArgs()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                }, 1);
                break;
            case EntityConstants.EntityState.Patrol:
                IsAttacking = false;
                IsHowling = false;
                break;
            case EntityConstants.EntityState.StartWolfAttack:
                IsAttacking = true;
                break;
        }
        
        // Base handling runs for every state code, including codes that no case above matches.
        base.OnServerSetState(state);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        // Only the death sound is played, with no death effects, before reporting the sound as
        // custom.
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.WolfDie, 0.6f, 1f);
        
        return OnKilledBehaviour.PlayedCustomSound;
    }
   

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void CreateImGui()
    {
        base.CreateImGui();
        // Debug panel text that reports the current animation name and the attack flag.
        ImGui.Text("Animation State: " + _animationStateMachine.CurrentState.StateName);
        ImGui.Text($"Is StartAttacking: {IsAttacking}");
    }
}
