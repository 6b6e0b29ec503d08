/*
 * Test creature that uses the wolf animation set. It registers task generators by name that queue
 * wander, idle, chase and attack tasks, and it drives its animation from velocity and a howling
 * state. EntityInitialize sets up the wander values, a ring of twelve directions, the generators
 * and the animation state machine. Update runs the base update, then advances the animation,
 * scaling walk playback to the distance walked.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ImGuiNET;
using MathF = System.MathF;
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.SpacSystem;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Text;
using ObteRa.Entities.ControllerSets.TestEntity;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.TestEntity
{
    public class TestEntity : EntityControllerBase
    {
        public float[] Noise = new float[1];
        private readonly List<CollisionData> _collisions    = new List<CollisionData>();
        private EntitySpacAnimationStateMachine _animationStateMachine;
        private List<Vector2> _directions = new List<Vector2>();
        private Vector2 _wanderRoundPoint;
        private float _wanderTimer;
        private int _wanderSeed;
        private float _direction;

        public override void EntityInitialize()
        {
            // Each instance gets its own random timer start between -1000 and 1000 and its own
            // random seed.
            _wanderTimer    = Globals.Random.NextFloat(-1000, 1000);
            _wanderSeed     = Globals.Random.Next();
            // The wander anchor is the spawn position.
            _wanderRoundPoint = Entity.Position2;
            _directions.Clear();
            float c = 12;
            // Twelve unit vectors 30° apart; for example, i = 3 gives θ = τ/4 and the vector (0,
            // 1).
            for (int i = 0; i < c; i++)
            {
                float theta = MathF.Tau * i / c;
                _directions.Add(new Vector2(MathF.Cos(theta), MathF.Sin(theta)));
            }
            
            // Each key maps to a lambda that builds the matching task from this controller, the
            // given args and the completion callback, and returns whatever QueueTask returns.
            TaskGenerators = new()
            {
                {
                    "WanderingTask", (args, onTaskDone) =>
                    {
                        return QueueTask(new TestEntity_WanderTask(this, args, onTaskDone));
                    }
                },
                {
                    "IdleTask", (args, onTaskDone) =>
                    {
                        return QueueTask(new TestEntity_IdleTask(this, args, onTaskDone));
                    }
                },
                {
                    "ApproachTask", (args, onTaskDone) =>
                    {
                        return QueueTask(new TestEntity_ChaseTask(this, args, onTaskDone));
                    }
                },
                {
                    "AttackSingleTarget1Task", (args, onTaskDone) =>
                    {
                        return QueueTask(new TestEntity_AttackTask(this, args, onTaskDone));
                    }
                }
            };
            
            Tasks           = new();

            var spac = SpacDataBase.GetSpacOrNull("wolf_animations");

            // A missing animation set makes initialization fail with EntityInitializeException.
            if (spac == null) throw new EntityInitializeException();
            
           
            // Speed thresholds: above 0.5, idle goes to walk; above 20, walk goes to run; the same
            // limits (≤) lead back. Idle has no direct route to run, so it passes through walk.
            // The "*" entry enters howl from any state while State is Howling. All three exits
            // from howl require howling to have stopped, and they differ only in speed.
            _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
                new[]
                {
                    new State("idle", true),
                    new State("run", true),
                    new State("walk", true),
                    new State("charge", false),
                    new State("attack", false),
                    new State("howl", false),
                    new State("diagonals", true)
                },
                new[]
                {
                    new Transition(
                        from: "idle", 
                        to: "walk",
                        () => Entity.Velocity.Length() > 0.5f),
                    new Transition(
                        from: "walk", 
                        to: "run",
                        () => Entity.Velocity.Length() > 20),
                    new Transition(
                        from: "run", 
                        to: "walk",
                        () => Entity.Velocity.Length() <= 20),
                    new Transition(
                        from: "walk", 
                        to: "idle",
                        () => Entity.Velocity.Length() <= 0.5f),
                    new Transition(
                        from: "*",
                        to: "howl",
                        () => State == (int)State1.Howling),
                    new Transition(
                        from: "howl",
                        to: "idle",
                        () => !(State == (int)State1.Howling)),
                    new Transition(
                        from: "howl",
                        to: "walk",
                        () => !(State == (int)State1.Howling) && Entity.Velocity.Length() > 0.5f),
                    new Transition(
                        from: "howl",
                        to: "run",
                        () => !(State == (int)State1.Howling) && Entity.Velocity.Length() > 20),
                });
            
            _animationStateMachine.SetState("idle");
            
            Entity.UsesSpac = true;
            _animationStateMachine.Args = SpacRenderingArgs.Default;
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        }
        
        public override void Update(GameTime gameTime)
        {
            // The base update runs before the animation is advanced.
            base.Update(gameTime);

            var anim = _animationStateMachine.CurrentState;
            if (anim.StateName == "walk")
            {
                // Walk playback follows actual speed: DistanceWalked / Fdt is distance per time
                // unit, divided by 22. For example, 0.5 walked over Fdt = 1/60 gives 30 / 22 ≈
                // 1.36.
                anim.TimeScale = Entity.DistanceWalked / Entity.Fdt / 22;
            }
            
            // Facing is converted to an integer direction and reduced modulo 4 to index the
            // animation's directions.
            _animationStateMachine.CurrentDirection = VectorExtension.DirectionToIntDirection(Entity.Direction).Mod(4);
            _animationStateMachine.Update(Entity, Entity.Fdt);

        }

        public override void BeforeRender()
        {
            var _ = Entity.Position.ToScreenSpace();
            _animationStateMachine.Draw(Entity);
        }

        public override void CreateImGui()
        {
            base.CreateImGui();
        }
    }
}
