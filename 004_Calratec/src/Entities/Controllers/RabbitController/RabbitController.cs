/*
 * Animates and reacts for a rabbit: server State 0 plays the idle loop, and States 1 and 2 both
 * play the run loop, either scaled to movement speed for walking or at a fixed rate for running.
 * Damage plays a squeak, death plays a gore sound and creature-death effects, and landing on the
 * ground leaves blood that grows heavier once health is nearly gone.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Calratec.Combat;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Scene;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Guid = System.Guid;
using Shared.Entity;
using Shared.Combat;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Database;
using Calratec.Data;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.RabbitController
{
    public class RabbitController : AbstractController
    {
        EntitySpacAnimationStateMachine _animationStateMachine;
        public override void EntityInitialize()
        {
            DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spac = SpacDataBase.GetSpacOrNull("rabbit_new_animations");
            if (spac == null)
            {
                throw new EntityInitializeException();
            }
            _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
            {
                new State("idle",true,null,1, false),
                new State("run",true,null,1.2f, false),
            }, new Transition[]
            {
                new Transition("*","run",() => State == 1 || State == 2, "", false),
                new Transition("*","idle",() => State == 0, "", false),
            }
                );
            _animationStateMachine.SetState("idle", false);
            Entity.UsesSpac = true;

            _animationStateMachine.Args = SpacRenderingArgs.Default;
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        }

        public override void Update(GameTime gameTime)
        {
            ISpacAnimationState state = _animationStateMachine.CurrentState;
            switch (state.StateName)
            {
                case "run":
                    // The scale is picked from State, not from the animation, because both states
                    // play "run".
                    switch (State)
                    {
                        case 1: //Walking
                            // Walking at 35 units/s plays at normal speed; 17.5 units/s plays at
                            // half speed.
                            state.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 35f;
                            break;
                        case 2: //Running
                            // Running uses a fixed rate equal to the state's initial timescale.
                            state.TimeScale = 1.2f;
                            break;
                    }

                    break;
            }

            _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
            _animationStateMachine.Update(Entity, Entity.Fdt);
            base.Update(gameTime);
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            // Non-positive damage returns early, skipping both the squeak and the base handler.
            if (damageResult.TotalDamageTaken <= 0) return;
            Entity.EmitSoundOneShot("event:/creature/critters/critter_squeek");
            base.OnDamaged(damageResult);
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Small);
            return OnKilledBehaviour.PlayedCustomSound;
        }

        public override void OnHitTheGround()
        {
            // At 1 health or less, three splatters are spread around the rabbit by random offsets
            // scaled by 1.5; otherwise one splatter lands at its position.
            if (Entity.Health <= 1)
            {
                ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + RandomHelper.NextVector2(Shared.SharedGlobals.Random).ToVector3Xy()*1.5f,
                    ParticleHelper.GroundBloodParticle.Spurt,
                    ParticleHelper.BloodVfx.None);
                ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + RandomHelper.NextVector2(Shared.SharedGlobals.Random).ToVector3Xy()*1.5f,
                    ParticleHelper.GroundBloodParticle.Spurt,
                    ParticleHelper.BloodVfx.None);
                ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + RandomHelper.NextVector2(Shared.SharedGlobals.Random).ToVector3Xy()*1.5f,
                    ParticleHelper.GroundBloodParticle.Spurt,
                    ParticleHelper.BloodVfx.None);
            }
            else
            {
                ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position, ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
            }
            base.OnHitTheGround();
        }

        public override void BeforeRender()
        {
            // The animation machine is the rabbit's only drawn sprite.
            _animationStateMachine.Draw(Entity);
        }
    }
}
