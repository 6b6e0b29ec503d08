/*
 * Runs the boss's head. The head slams through its own slam handler, drives its eye frames from
 * that handler's timer and adds damage to the body's phase total. Update first lets the handler
 * move the head, then picks eye frames in handler states 3 and 4. Last it applies a short hit
 * frame set by Damaged, which overrides the eye frames. Swap lets two head controllers trade
 * entities.
 */
using System;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models.VFX;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.RobotBossController
{
    [ControllerParameter("jaw", true)]
    public class RobotBossHeadController : AbstractController
    {
        public RobotBossSlamHandler SlamHandler;

        public bool HasJaw;
        /// <summary>
        /// The slam timer value at the last eye toggle; the next toggle waits until the timer has
        /// moved more than 0.1 away from it.
        /// </summary>
        public float LastEyeSwitch;

        [UnmanagedAttribute]
        public RobotBossController Body;

        /// <summary>
        /// Seconds left for OverrideFrame to be shown; each damaging hit sets it to 0.4.
        /// </summary>
        public float OverrideFrameTimer;
        public int OverrideFrame;

        public override void EntityInitialize()
        {
            HasJaw = Parameters.GetBool("jaw", true);

            // RecoveryTime 5 keeps the head down for five seconds after a slam, the 0 to 5 span
            // that the eye thresholds in Update cover.
            SlamHandler = new RobotBossSlamHandler
            {
                RecoveryTime = 5
            };
            SlamHandler.State = 0;
        }

        public override void WorldLoad()
        {
        }

        /// <summary>
        /// The two controllers trade entities and each entity's Controller is pointed at its new
        /// owner. The entities also trade places: the one this controller now owns moves to where
        /// its old entity was, raised 5 in Z, and the other takes its old spot.
        /// </summary>
        public void Swap(RobotBossHeadController other)
        {
            var entity = Entity;
            Entity = other.Entity;
            other.Entity = entity;
            Entity.Controller = this;
            entity.Controller = other;
            var position = Entity.Position;
            Entity.Position = entity.Position + new Vector3(0, 0, 5);
            entity.Position = position;

            // Keeps this controller's slam handler moving the entity it now owns.
            SlamHandler.Entity = Entity;
        }

        public void SlamAttack(EntityWrapper entity)
        {
            SlamHandler.Entity = Entity;
            SlamHandler.Attack(entity);
        }

        public override void Update(GameTime gameTime)
        {
            Entity.Velocity = Vector3.Zero;
            SlamHandler.Update(gameTime);
            // With the slam timer inside 0 to 5, the eyes toggle between frames 0 and 1 within 0.5
            // of either end and between frames 1 and 2 from 0.5 to 1 away from either end; in the
            // middle they hold frame 2. Each toggle waits for 0.1 of timer change.
            if (SlamHandler.State == 3)
            {
                if (SlamHandler.Timer > 4.5f || SlamHandler.Timer < 0.5f)
                {
                    if (Math.Abs(SlamHandler.Timer - LastEyeSwitch) > 0.1f)
                    {
                        Entity.Frame = Entity.Frame == 1 ? 0 : 1;
                        LastEyeSwitch = SlamHandler.Timer;
                    }
                }
                else if (SlamHandler.Timer > 4f || SlamHandler.Timer < 1f)
                {
                    if (Math.Abs(SlamHandler.Timer - LastEyeSwitch) > 0.1f)
                    {
                        Entity.Frame = Entity.Frame == 1 ? 2 : 1;
                        LastEyeSwitch = SlamHandler.Timer;
                    }
                }
                else
                {
                    Entity.Frame = 2;
                }
            }
            else if (SlamHandler.State == 4)
            {
                // The eyes reset to frame 0 while the head returns, and the return target follows
                // the body's HeadOffset point every frame.
                Entity.Frame = 0;
                if (Body != null)
                {
                    SlamHandler.ReturnPosition = Body.Entity.Position + Body.HeadOffset;
                }
            }

            // This block runs after the eye logic, so a recent hit frame wins; when the countdown
            // ends the frame drops back to 0.
            if (OverrideFrameTimer > 0)
            {
                OverrideFrameTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                Entity.Frame = OverrideFrame;
                if (OverrideFrameTimer <= 0)
                {
                    Entity.Frame = 0;
                }
            }
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            // A hit that dealt no damage causes no feedback and adds nothing to the phase total.
            if (damageResult.TotalDamageTaken <= 0)
                return;
            Damaged(damageResult.TotalDamageTaken, damageResult.DamageVfx.Type);
        }

        public void Damaged(float damage, DamageVfxType vfxType)
        {
            if (damage <= 0) return;
            if (Body != null)
            {
                // Damage adds up in the body's CurrentPhaseDamage; without a Body the hit still
                // plays its sound and flash.
                Body.CurrentPhaseDamage += damage;
            }
            Entity.EmitSoundOneShot("event:/hits/impact/impact_stone", 2f, 0.5f);
            VfxPlayer.PlayFlash(new VfxFlashModel
            {
                Color = new Vector4(1, 1, 1, 0.8f),
                Duration = 16
            }, Entity);
            // A random hit frame from Next(3, 5) is held for 0.4 s by the override block in
            // Update.
            OverrideFrame = Globals.ParticleRandom.Next(3, 5);
            OverrideFrameTimer = 0.4f;
        }
    }
}
