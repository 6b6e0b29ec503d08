/*
 * Animates a scarab beetle that walks and flies: server State 0–3 selects the idle, walk, fly or
 * wings animation, and walk and fly playback speed follows movement speed. While fly or wings
 * shows, a looping flying sound is created on first use, started, moved with the entity and
 * updated, and it is stopped on any other animation. Signal messages 0 and 1 switch the entity
 * between normal gravity and air friction and zero gravity with near-zero friction.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Calratec.Combat;
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Scene;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Guid = System.Guid;
using Shared.Entity;
using Shared.Combat;
using Calratec.Entities.Controllers.Legacy;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.RabbitController
{
    public class ScarabController : AbstractController
    {
        EntitySpacAnimationStateMachine _animationStateMachine;
        /// <summary>
        /// Created on the first fly or wings frame and then kept for the scarab's lifetime.
        /// </summary>
        AudioEvent? _flyingAudioEvent;
        public override void EntityInitialize()
        {
            DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spac = SpacDataBase.GetSpacOrNull("scarab_animations");
            if (spac == null)
            {
                throw new EntityInitializeException();
            }
            _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
            {
                new State("idle", false, null, 1, false),
                new State("walk", true, null, 0.5f, false),
                new State("fly", true, null, 1f, false),
                new State("wings", true, null, 1f, false),
            }, new Transition[]
            {
                new Transition("*", "idle", () => State == 0, "", false),
                new Transition("*", "walk", () => State == 1, "", false),
                new Transition("*", "fly", () => State == 2, "", false),
                new Transition("*", "wings", () => State == 3, "", false),
            });
            _animationStateMachine.SetState("idle", false);
            Entity.UsesSpac = true;

            _animationStateMachine.Args = SpacRenderingArgs.Default;
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        }

        public override void Update(GameTime gameTime)
        {
            ISpacAnimationState state = _animationStateMachine.CurrentState;
            // The scale is written to the animation current before this frame's update, so on a
            // frame that changes state it may land on the previous animation.
            switch (State)
            {
                case 1:
                    // At 10.7 units/s walking plays at normal speed; 21.4 units/s plays twice as
                    // fast.
                    state.TimeScale = (Entity.DistanceWalked/Entity.Fdt) / 10.7f;
                    break;
                case 2:
                    // Flying needs 100 units/s for normal speed.
                    state.TimeScale = ((Entity.DistanceWalked/Entity.Fdt) / 100f);
                    break;
            }

            _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
            _animationStateMachine.Update(Entity, Entity.Fdt);
            // Checked after the machine update so the sound follows this frame's animation.
            if (_animationStateMachine.CurrentState.StateName is "fly" or "wings")
            {
                if(_flyingAudioEvent == null) _flyingAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/critters/scarab_fly_looping", true, 1, 1), false, false, Entity);
                // The one looping event is reused, and Play is called only when it is not already
                // playing, so it never restarts on a frame where it is still sounding.
                if (!_flyingAudioEvent.Playing)
                {
                    _flyingAudioEvent.Play();
                }
            }
            else if (_flyingAudioEvent != null)
            {
                if (_flyingAudioEvent.Playing) _flyingAudioEvent.Stop(true);
            }
            // Once the event exists, its position and update run every frame, even while it is
            // stopped.
            _flyingAudioEvent?.SetPosition(Entity.Position);
            _flyingAudioEvent?.Update(Entity.Fdt);
            base.Update(gameTime);
        }

        public override void OnServerSetState(int state)
        {
            base.OnServerSetState(state);
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            // Non-positive damage skips the base handler; the scarab plays no hurt sound.
            if (damageResult.TotalDamageTaken <= 0) return;
            base.OnDamaged(damageResult);
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Small);
            return OnKilledBehaviour.PlayedCustomSound;
        }

        public override void ReceiveEntitySignalMessage(byte message)
        {
            switch (message)
            {
                // Signal 0 restores gravity scale 1 and air friction 1.0.
                case 0:
                    Entity.AirFriction = 1.0;
                    Entity.GravityScale = 1;
                    break;
                case 1:
                    // Signal 1 removes gravity and sets air friction to 1e-14.
                    Entity.AirFriction = 1e-14d;
                    Entity.GravityScale = 0;
                    break;
                default:
                    // Any other signal leaves friction and gravity as they were.
                    Entity.AirFriction = Entity.AirFriction;
                    break;
            }
            base.ReceiveEntitySignalMessage(message);
        }

        public override void BeforeRender()
        {
            _animationStateMachine.Draw(Entity);
        }
    }
}
