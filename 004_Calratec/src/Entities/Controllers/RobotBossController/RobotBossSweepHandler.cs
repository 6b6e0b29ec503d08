/*
 * Runs a fist's sweep. After Attack the fist flies to the start of a lane just outside one side of
 * the arena, then crosses at constant speed while moving anything in its box along. It does this
 * once on an upper lane and once on a lower lane, then flies back and tells the boss the attack is
 * done. The lane rows depend on Side and the shared LeftIsTop flag, so two fists sweeping at once
 * take neighbouring rows. Entity must be set before Attack, because the lane setup reads its
 * bounding box.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Entities.ControllerSets.RobotBoss;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.RobotBossController
{
    public class RobotBossSweepHandler
    {
        /// <summary>
        /// Shared by every handler: when true, a Side 0 fist takes the upper of the two rows in
        /// each pass and a Side 1 fist the lower one; false swaps them.
        /// </summary>
        public static bool LeftIsTop = true;

        /// <summary>
        /// True during the first, upper pass; it is cleared afterwards so the next SetUpSweep picks
        /// the lower rows.
        /// </summary>
        public bool TopSide = true;
        public int State;
        public float Timer;
        public float SweepTime = 1.5f;

        public EntityWrapper Entity;

        [UnmanagedAttribute]
        public RobotBossController BossController;

        /// <summary>
        /// 0 sweeps left to right; any other value sweeps right to left.
        /// </summary>
        public int Side;

        public Vector3 StartPosition;
        public Vector3 EndPosition;

        /// <summary>
        /// Sweep speed per second, copied onto carried entities; zero outside the sweep.
        /// </summary>
        public Vector3 Velocity;

        private readonly List<EntityWrapper> _entityReuseList = new List<EntityWrapper>();

        public void Attack(int side)
        {
            ResetState();
            // State 2 starts the flight to the lane start, always for the upper pass.
            State = 2;
            Timer = 0;
            Side = side;
            TopSide = true;
            SetUpSweep();
        }

        public void SetUpSweep()
        {
            // Lanes start and end half the fist's width past the arena's left and right edges, so
            // the fist enters and leaves fully outside. Rows are centred half a height inside the
            // top or bottom edge, with the second row one height further in; for example, ArenaTop
            // 0 and height 32 give rows at 16 and 48.
            var box = Entity.Shape.BoundingBox;
            float height = box.Height;
            float halfWidth = box.Width / 2;
            float left = RobotBossFightConstants.ArenaLeft - halfWidth;
            float right = RobotBossFightConstants.ArenaRight + halfWidth;
            float top = RobotBossFightConstants.ArenaTop + height / 2;
            float bottom = RobotBossFightConstants.ArenaBottom - height / 2;

            if (TopSide)
            {
                if (LeftIsTop)
                {
                    if (Side == 0)
                    {
                        StartPosition = new Vector3(left, top, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(right, top, RobotBossFightConstants.ArenaZ);
                    }
                    else
                    {
                        StartPosition = new Vector3(right, top + height, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(left, top + height, RobotBossFightConstants.ArenaZ);
                    }
                }
                else
                {
                    if (Side == 0)
                    {
                        StartPosition = new Vector3(left, top + height, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(right, top + height, RobotBossFightConstants.ArenaZ);
                    }
                    else
                    {
                        StartPosition = new Vector3(right, top, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(left, top, RobotBossFightConstants.ArenaZ);
                    }
                }
            }
            else
            {
                if (LeftIsTop)
                {
                    if (Side == 0)
                    {
                        StartPosition =
                            new Vector3(left, bottom - height, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(right, bottom - height, RobotBossFightConstants.ArenaZ);
                    }
                    else
                    {
                        StartPosition = new Vector3(right, bottom, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(left, bottom, RobotBossFightConstants.ArenaZ);
                    }
                }
                else
                {
                    if (Side == 0)
                    {
                        StartPosition = new Vector3(left, bottom, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(right, bottom, RobotBossFightConstants.ArenaZ);
                    }
                    else
                    {
                        StartPosition = new Vector3(right, bottom - height, RobotBossFightConstants.ArenaZ);
                        EndPosition = new Vector3(left, bottom - height, RobotBossFightConstants.ArenaZ);
                    }
                }
            }
        }

        public void ResetState()
        {
            Timer = 0;
        }

        /// <summary>
        /// Moving to position (2): the fist flies to the lane's start. Sweeping (1): it crosses
        /// the arena in SweepTime, carrying along whatever stands in its way; the top lane is
        /// followed by the bottom one. Returning (4): it flies back to EndPosition (which its
        /// controller keeps at the body), then the attack is finished.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (Entity == null || State == RobotBossFightConstants.Idle)
            {
                return;
            }

            var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Timer runs in every state and each state change resets it, so it measures time in
            // the current phase.
            Timer += dt;
            switch (State)
            {
                case RobotBossFightConstants.MovingToPosition:
                    // Eases a fraction min(1, 6·dt) of the remaining way each frame and snaps onto
                    // the start once within 2 units.
                    Entity.Position = Vector3.Lerp(Entity.Position, StartPosition, Math.Min(1f, dt * 6f));
                    if (Vector3.Distance(Entity.Position, StartPosition) < 2f)
                    {
                        Entity.Position = StartPosition;
                        State = RobotBossFightConstants.Sweeping;
                        Timer = 0;
                        // Constant speed for the crossing: for example, 352 units in 1.5 s is
                        // about 235 per second.
                        Velocity = (EndPosition - StartPosition) / SweepTime;
                    }

                    break;
                case RobotBossFightConstants.Sweeping:
                    // Position comes from Timer rather than Velocity, so the crossing takes
                    // SweepTime however long the frames are, and the clamp puts the last frame
                    // exactly on EndPosition.
                    Entity.Position = Vector3.Lerp(StartPosition, EndPosition, Math.Min(1f, Timer / SweepTime));
                    CarryEntitiesInPath();
                    if (Timer >= SweepTime)
                    {
                        Velocity = Vector3.Zero;
                        Timer = 0;
                        if (TopSide)
                        {
                            TopSide = false;
                            // The lower pass reuses Side and LeftIsTop, with TopSide now false.
                            SetUpSweep();
                            State = RobotBossFightConstants.MovingToPosition;
                        }
                        else
                        {
                            // After the lower pass the fist returns; in this state its controller
                            // overwrites EndPosition with the body's position.
                            State = RobotBossFightConstants.Returning;
                        }
                    }

                    break;
                case RobotBossFightConstants.Returning:
                    Entity.Position = Vector3.Lerp(Entity.Position, EndPosition, Math.Min(1f, dt * 4f));
                    if (Vector3.Distance(Entity.Position, EndPosition) < 2f)
                    {
                        Entity.Position = EndPosition;
                        State = RobotBossFightConstants.Idle;
                        BossController?.FinishAttack();
                    }

                    break;
            }
        }

        /// <summary>
        /// Everything under the fist moves with it, so the sweep pushes players and rubble across
        /// the arena instead of passing through them.
        /// </summary>
        private void CarryEntitiesInPath()
        {
            _entityReuseList.Clear();
            // The query uses the fist's bounding box at its current 2D position and fills the
            // reused list, which is cleared first so no entities carry over from the last frame.
            Entity.System.GetEntitiesInRectangleArea(Entity.Shape.GetBoundingBoxRectangle(Entity.Position2), _entityReuseList);
            foreach (var other in _entityReuseList)
            {
                // The fist itself, removed entities and any boss part are skipped, so the sweep
                // never pushes the boss's own pieces.
                if (other == Entity || other.Removed || other.Controller is RobotBossFistController or RobotBossHeadController or RobotBossController)
                {
                    continue;
                }

                // Replaces the entity's velocity with the sweep's, so it moves at the fist's speed
                // while it is under the fist.
                other.Velocity = Velocity;
            }
        }
    }
}
