/*
 * Drives the client side of an older alpha wolf entity: it loads a spac animation set with
 * speed-based idle, walk and run states, registers named task factories that queue wolf tasks, and
 * reacts to server state codes by setting attack and howl flags or spawning a bite effect.
 * EntityInitialize must run first, because Update, BeforeRender and CreateImGui dereference the
 * animation state machine and footstep handler it creates. Each Update advances the footstep
 * timer, scales the walk animation to ground speed and plays footstep sound. It then feeds the
 * machine the current eight-way facing, which BeforeRender draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using ImGuiNET;
using Shared.Data.DataModels;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using ObteRa.Entities.ControllerSets.AlphaWolf;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.Particles;
using SpriteSheet = DorleZa.Shared.Graphics.SpriteSheet;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace Calratec.Entities.Controllers.AlphaWolfController;

/// <summary>
/// Declares the "blood" sprite sheet parameter that EntityInitialize reads back through Parameters.
/// </summary>
[ControllerParameter(typeof(SpriteSheet), "blood")]
public class OldAlphaWolfController : EntityControllerBase
{
    /// <summary>
    /// Integer codes that are stored in State and compared against the value passed to
    /// OnServerSetState.
    /// </summary>
    public static class States
    {
        public const int Normal = 0;
        public const int Howling = 1;
        public const int ChargingAttack = 2;
        public const int HoldingCharge = 3;
        public const int StartAttacking = 4;
        public const int Attack = 5;
        public const int Growling = 6;
        public const int JustDied = 7;
    }
    
    public bool IsAttacking;
    public bool IsHowling;
    
    private EntitySpacAnimationStateMachine? _animationStateMachine;
    private int _oldDirection;
    private bool _isDiagonal = false;
    
    public SpriteSheet BloodSheet;

    private FootstepHandler? _footstepHandler;

    public ParticleEmitter? DustParticleEmitter;
    /// <summary>
    /// Seconds since the last footstep; each Update adds Entity.Fdt and DoFootstep resets it to
    /// zero.
    /// </summary>
    private float _footstepTimer = 0;

    public override void EntityInitialize()
    {
        State = States.Normal;
        
        IsAttacking = false;
        IsHowling = false;
        
        BloodSheet = Parameters.GetSprite("blood")!;
        
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");

        
        #region Task Stuff
        
        // Both collections are created fresh on each initialize, so earlier generators and queued
        // tasks are dropped; each generator builds a task bound to this controller with the
        // caller's arguments and completion callback and hands it to QueueTask.
        TaskGenerators = new Dictionary<string, Func<ControllerActionArgs, Action<TaskStatus>?, AbstractControllerTask>>();
        Tasks = new Queue<AbstractControllerTask>();
        
        TaskGenerators.Add("HowlTask", (args, onTaskDone) => QueueTask(new AlphaWolf_HowlTask(this, args, onTaskDone)));
        TaskGenerators.Add("ApproachTask", (args, onTaskDone) => QueueTask(new AlphaWolf_ApproachTask(this, args, onTaskDone)));
        TaskGenerators.Add("AttackSingleTarget1Task", (args, onTaskDone) => QueueTask(new AlphaWolf_AttackTask(this, args, onTaskDone)));
        TaskGenerators.Add("WanderingTask", (args, onTaskDone) => QueueTask(new WanderingTask(this, args, onTaskDone)));
        TaskGenerators.Add("IdleTask", (args, onTaskDone) => QueueTask(new AlphaWolf_HowlTask(this, args, onTaskDone)));

        #endregion
        
        

        var spacFile =
            SpacDataBase.GetSpacOrNull("wolf_new_animations");
        // Without this animation set the controller cannot render, so initialization stops with an
        // exception instead of leaving the state machine null.
        if (spacFile == null) throw new EntityInitializeException();
        // No transition leads straight from run to idle, so a stopping wolf drops to walk at a
        // speed of 40 or below and then to idle at 0.5 or below; at a speed of 50 it stays in walk
        // while the Interaction component flag is set.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spacFile, new State[]
        {
            new State("idle", true)
            {
            },
            new State("run", true)
            {
            },
            new State("walk", true)
            {
            }
        }, new Transition[]
        {
            // from idle to walk
            new Transition("idle", "walk", () => Entity.Velocity.Length() > 0.5),
            new Transition("walk", "run", () => Entity.Velocity.Length() > 40 && !Entity.Mask.HasFlags(Component.Interaction)),
            new Transition("run", "walk", () => Entity.Velocity.Length() <= 40),
            // from walk to idle
            new Transition("walk", "idle", () => Entity.Velocity.Length() <= 0.5)
        });
        _animationStateMachine.SetState("idle", false);
        
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Overrides the offset that SetDefaultEntityOffset just set, leaving only 11 on Y.
        _animationStateMachine.Args.Offset = new Vector3(0, 11, 0);
        _footstepHandler = new FootstepHandler(6, "event:/creature/wolf/wolf_run");
    }

    public override void Update(GameTime gameTime)
    {
        _footstepTimer += Entity.Fdt;
        
        ISpacAnimationState currentState = _animationStateMachine!.CurrentState;
        if (currentState.StateName == "run")
        {
            // While running, footsteps fire at most once per half second, because DoFootstep
            // resets the timer that this check reads.
            if (Entity.Velocity.Length() > 0 && _footstepTimer > 0.5f)
            {
                DoFootstep();
            }
        }
        else if (currentState.StateName == "walk")
        {
            // Matches walk playback to ground speed: distance per frame divided by frame time
            // gives distance per second, and dividing by 60 makes 60 units per second play at
            // normal speed; for example, 0.5 units in a 1/60 s frame gives 30 / 60 = 0.5.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60f;
        }

        _footstepHandler!.PlayFootstepSound(Entity);
        
        
        
        // Facing is read before the machine updates and assigned after it, so the machine holds
        // this frame's eight-way direction when BeforeRender draws.
        int new8Direction = Entity.Direction.DirectionTo8IntDirection();
        
        _animationStateMachine!.Update(Entity, Entity.Fdt);

        _animationStateMachine.CurrentDirection = new8Direction;
        
        base.Update(gameTime);
    }
    
    public void DoFootstep()
    {
        // With no dust emitter the timer is left running, so the run check calls this again on the
        // next frame.
        if (DustParticleEmitter == null)
            return;
        _footstepTimer = 0;
    }

    public override void OnServerSetState(int state)
    {
        // Codes without a case here, such as ChargingAttack or Growling, change no local flags;
        // only Normal clears them, so IsHowling stays true through later states until Normal
        // arrives.
        switch (state)
        {
            case States.Normal:
                IsAttacking = false;
                IsHowling = false;
                break;
            case States.Howling:
                IsHowling = true;
                break;
            // StartAttacking is the only branch that sets IsAttacking to true.
            case States.StartAttacking:
                IsAttacking = true;
                break;
            case States.Attack:
                
                float angle = Entity.Direction.DirectionToAngle();
                // Places the bite effect 24 units out along the facing angle, drawn flat on the
                // horizontal plane at full tint.
                VfxPlayer.PlaySpacAnimation("vfx_bite", "bite", Entity.Position + angle.AngleToVector3() * 24, new SpacRenderingArgs()
                {
                    Scale = 1f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One
                }, 
               1f);
                
                break;
        }
       
        base.OnServerSetState(state);
    }

    public override void BeforeRender()
    {
        _animationStateMachine!.Draw(Entity);
    }


    /// <summary>
    /// Adds the current animation state and attack flag to the base debug panel.
    /// </summary>
    public override void CreateImGui()
    {
        base.CreateImGui();
        ImGui.Text("Animation State: " + _animationStateMachine!.CurrentState.StateName);
        ImGui.Text($"Is StartAttacking: {IsAttacking}");
    }
}
