/*
 * Runs one of the boss's fists. The fist owns a slam handler and a sweep handler and hands each
 * one its entity when that attack starts. Every frame it updates both handlers, and while either
 * is in state 4 it keeps that handler's return target pinned to the body's position plus this
 * fist's PositionOffset.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.RobotBossController
{
    [ControllerParameter("side", "left")]
    public class RobotBossFistController : AbstractController
    {
        // Whether the fist is the left (0) or the right (1) fist.
        public int Side;
        public RobotBossSlamHandler SlamHandler;
        public RobotBossSweepHandler SweepHandler;

        [UnmanagedAttribute]
        public RobotBossController Body;

        public Vector3 PositionOffset;

        public bool Dead = false;

        public override void EntityInitialize()
        {
            string sideParam = Parameters.GetString("side", "left");
            // Any value other than exactly "left" makes this the right fist (1).
            Side = sideParam == "left" ? 0 : 1;
            SweepHandler = new RobotBossSweepHandler();
            // PredictionScale 0 makes the fist hover straight above the target instead of leading
            // it by the target's velocity.
            SlamHandler = new RobotBossSlamHandler
            {
                PredictionScale = 0
            };

            SlamHandler.State = 0;
            SweepHandler.State = 0;
        }

        public override void WorldLoad()
        {
        }

        public void SlamAttack(EntityWrapper entity)
        {
            SlamHandler.Entity = Entity;
            SlamHandler.Attack(entity);
        }

        public void SweepAttack()
        {
            SweepHandler.Entity = Entity;
            // The sweep handler gets the side opposite to this fist's: a left fist (0) passes 1,
            // which starts the sweep at the right edge and moves it leftward.
            SweepHandler.Attack(Side == 0 ? 1 : 0);
        }

        public override void Update(GameTime gameTime)
        {
            // A dead fist skips both handlers and only slides to a stop, losing 10% of its
            // velocity each frame.
            if (Dead)
            {
                Entity.Velocity *= 0.9f;
                return;
            }

            // Velocity is cleared because the handlers move the fist by setting Position directly.
            Entity.Velocity = Vector3.Zero;
            SlamHandler.Update(gameTime);
            if (SlamHandler.State == 4 && Body != null)
            {
                // Refreshed every frame so the fist heads for where the body is now; with no Body
                // the earlier target is kept.
                SlamHandler.ReturnPosition = Body.Entity.Position + PositionOffset;
            }

            SweepHandler.Update(gameTime);
            if (SweepHandler.State == 4 && Body != null)
            {
                SweepHandler.EndPosition = Body.Entity.Position + PositionOffset;
            }
        }
    }
}
