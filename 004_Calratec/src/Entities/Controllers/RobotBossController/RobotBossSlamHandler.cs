/*
 * Runs one boss part's slam. After Attack the part hovers above a target, drops onto it, lies
 * still, then flies back to ReturnPosition and tells the boss the attack is done. Update advances
 * State; Timer counts down during the hover and the recovery and counts up during the drop. The
 * owning controller sets Entity before Attack and may refresh ReturnPosition while the part
 * returns. The landing shakes the camera and leaves a ground crack and a ring of dust.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Calratec.Graphics;
using ObteRa.Entities.ControllerSets.RobotBoss;
using System;
using Shared.Entity;
using SpriteSheet = DorleZa.Shared.Graphics.SpriteSheet;

namespace Calratec.Entities.Controllers.RobotBossController
{
    public class RobotBossSlamHandler
    {
        /// <summary>
        /// Loaded once for the type and shared by the crack particles of every handler.
        /// </summary>
        private static readonly SpriteSheet SmashCracksSheet =
            DorleZa.Shared.Content.SpriteSheet("media/particles/vfx/smash_cracks_boss", 64, 64);

        public int State;
        public float Timer;

        public float SlamTime = 0.4f;
        /// <summary>
        /// Seconds of target velocity that the hover point leads by; for example, a target at X 100
        /// moving at 10 per second is hovered over at X 130.
        /// </summary>
        public float PredictionScale = 3;
        /// <summary>
        /// Height kept above the target while hovering: 3 * 32 = 96.
        /// </summary>
        public float FloatHeight = 3 * 32;
        public float RecoveryTime = 1;

        public EntityWrapper Entity;

        [UnmanagedAttribute]
        public RobotBossController BossController;

        public EntityWrapper Target;
        public float StartHeight;
        public float EndHeight;
        public Vector3 ReturnPosition;

        public void Attack(EntityWrapper entity)
        {
            ResetState();
            Target = entity;
            State = 1;
            // The hover lasts 3 s before the drop, whatever the previous state was.
            Timer = 3;
        }

        public void Finish()
        {
            Target = null;
            ResetState();
            State = 0;
            // BossController is optional; without it the slam simply ends.
            BossController?.FinishAttack();
        }

        private static readonly SpriteSheet Dust3SpriteSheet =
            DorleZa.Shared.Content.SpriteSheet("media/particles/dust3", 16, 16);

        private static readonly FrameAnimation Dust3Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, 1, false);

        private void SpawnDust2Particle(Vector3 position, Vector3 velocity)
        {
            // scale falls between 0.48 and 0.84 (0.6 times 0.8 to 1.4), and timeScale = 10 /
            // scale, so smaller puffs run faster: scale 0.5 gives 20.
            var scale = 0.6f * RandomHelper.NextFloat(Globals.ParticleRandom, 0.8f, 1.4f);

            var time = 10;
            var timeScale = time / scale;

            var rand = Globals.ParticleRandom;
            var particle = ParticleSystem.NewParticle();
            ParticleSystem.Mask[particle] = ParticleMasks.Velocity |
                                            ParticleMasks.Animated |
                                            ParticleMasks.Friction;
            ParticleSystem.Position[particle] = new Position { Vector = position };
            ParticleSystem.General[particle].TimeScale = timeScale;
            ParticleSystem.General[particle].MaxLifeLength = time;
            ParticleSystem.Drawable[particle].Color = Vector4.One;
            ParticleSystem.Drawable[particle].SortOffset = 0;
            ParticleSystem.Drawable[particle].Sprite = Dust3SpriteSheet;
            // Starting each puff at a random frame from Next(2, 10) varies where its animation
            // begins.
            ParticleSystem.Drawable[particle].Frame = rand.Next(2, 10);
            ParticleSystem.Drawable[particle].Offset = new Vector3(0, 0, 0);
            ParticleSystem.Drawable[particle].Vertical = true;
            ParticleSystem.Animation[particle].FrameAnimation = Dust3Animation;
            ParticleSystem.Animation[particle].TimeScale = 1;
            ParticleSystem.Velocity[particle].Vector = velocity;
            ParticleSystem.Friction[particle].AirFriction = 30f * 2;
        }

        public void ResetState()
        {
            // Only the timer is cleared; State and Target are left to the caller.
            Timer = 0;
        }

        /// <summary>
        /// Hovering (1): for Timer seconds the part floats FloatHeight above the target, leading
        /// it by its velocity times PredictionScale. Slamming (2): it drops from StartHeight to
        /// EndHeight in SlamTime and cracks the ground. Recovering (3): it lies there for
        /// RecoveryTime. Returning (4): it flies back to ReturnPosition, then finishes.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Does nothing until the owning controller has set Entity and an attack is running.
            if (Entity == null || State == RobotBossFightConstants.Idle)
            {
                return;
            }

            var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            switch (State)
            {
                case RobotBossFightConstants.Hovering:
                    Timer -= dt;
                    // With a missing or removed target the part stops following, but the countdown
                    // still runs on to the drop.
                    if (Target != null && !Target.Removed)
                    {
                        var aim = Target.Position + Target.Velocity * PredictionScale;
                        var goal = new Vector3(aim.X, aim.Y, Target.PositionZ + FloatHeight);
                        // Moving a fraction min(1, 6·dt) of the remaining way each frame eases the
                        // part in; at 60 fps that is a tenth of the remaining distance per frame.
                        Entity.Position = Vector3.Lerp(Entity.Position, goal, Math.Min(1f, dt * 6f));
                    }

                    if (Timer <= 0)
                    {
                        State = RobotBossFightConstants.Slamming;
                        Timer = 0;
                        StartHeight = Entity.PositionZ;
                        // The drop heights are recorded once: the part falls to the target's
                        // height, or to ArenaZ if the target is gone.
                        EndHeight = Target is { Removed: false } ? Target.PositionZ : RobotBossFightConstants.ArenaZ;
                    }

                    break;
                case RobotBossFightConstants.Slamming:
                    Timer += dt;
                    var progress = Math.Min(1f, Timer / SlamTime);
                    // Squaring progress makes the drop start slow and speed up: with SlamTime 0.4,
                    // after 0.2 s the part has covered a quarter of the height.
                    Entity.PositionZ = MathHelper.Lerp(StartHeight, EndHeight, progress * progress);
                    if (progress >= 1f)
                    {
                        Impact();
                        State = RobotBossFightConstants.Recovering;
                        // Timer now counts RecoveryTime seconds down before the return.
                        Timer = RecoveryTime;
                    }

                    break;
                case RobotBossFightConstants.Recovering:
                    Timer -= dt;
                    if (Timer <= 0)
                    {
                        State = RobotBossFightConstants.Returning;
                        Timer = 0;
                    }

                    break;
                case RobotBossFightConstants.Returning:
                    // The same easing at 4·dt; ReturnPosition can change every frame as the
                    // controller refreshes it, and within 2 units the part snaps onto it and
                    // finishes.
                    Entity.Position = Vector3.Lerp(Entity.Position, ReturnPosition, Math.Min(1f, dt * 4f));
                    if (Vector3.Distance(Entity.Position, ReturnPosition) < 2f)
                    {
                        Entity.Position = ReturnPosition;
                        Finish();
                    }

                    break;
            }
        }

        /// <summary>
        /// The landing: the camera shakes, a crack is left on the ground and dust puffs out in a
        /// ring.
        /// </summary>
        private void Impact()
        {
            Globals.Game.Camera.AddTrauma(0.5);

            var crack = ParticleSystem.NewParticle();
            ParticleSystem.Mask[crack] = ParticleMasks.Drawable;
            // The crack lasts 600 and sits at the part's ground position at EndHeight, the spot
            // where it landed.
            ParticleSystem.General[crack].MaxLifeLength = 600f;
            ParticleSystem.Position[crack] = new Position { Vector = new Vector3(Entity.Position2, EndHeight) };
            ParticleSystem.Drawable[crack] = new Drawable
            {
                Vertical = false,
                SortOffset = -16f,
                Offset = new Vector3(0f, 0.05f, 0f),
                Color = Vector4.One,
                Frame = Globals.ParticleRandom.Next(0, 10),
                Sprite = SmashCracksSheet
            };

            const int dustCount = 12;
            for (var i = 0; i < dustCount; i++)
            {
                // Twelve directions 30° apart (TwoPi / 12); each puff starts 16 units out and
                // moves outward at 120.
                var direction = (MathHelper.TwoPi * i / dustCount).AngleToVector3();
                SpawnDust2Particle(Entity.Position + direction * 16f, direction * 120f);
            }
        }
    }
}
