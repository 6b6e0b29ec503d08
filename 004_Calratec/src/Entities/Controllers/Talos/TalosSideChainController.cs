/*
 * Moves a client-side chain between two heights from server states and carries an attached entity
 * with it. Each state change restarts Timer at TransitionTime and plays a looping movement sound.
 * Update counts Timer down into Lift and writes LiftHeight into the carrying offset; once Timer
 * runs out it stops the loop and, in state -1, plays the end sound once. BeforeRender draws the
 * chain as a single unshadowed sprite.
 */
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.ControllerSets.Talos;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using System;
using System.Drawing;
using System.Numerics;
using Color = Microsoft.Xna.Framework.Color;
using Components = Shared.Entity.Components;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace Calratec.Entities.Controllers.Talos
{
    // Client controller for a side chain (state -1 = rising, 1 = lowering). Carries an attached
    // entity while lifted, drives a looping chain-movement audio event, and renders the chain.
    // The client-side twin of ServerTalosSideChainController.
    public class TalosSideChainController : AbstractController
    {
        /// <summary>
        /// Lift progress derived from the countdown; outside states -1 and 1 it keeps its last
        /// value.
        /// </summary>
        public float Lift;

        private AudioEvent _chainMovementAudioEvent;
        /// <summary>
        /// Ensures the end sound plays once per state change rather than on every frame after Timer
        /// runs out.
        /// </summary>
        private bool _hasPlayedEndSound;

        /// <summary>
        /// The eased Lift selects a height between LiftBottom and 0.
        /// </summary>
        public float LiftHeight => CandideMathHelper.InterpolateBetween(Lift.QuadOut(), ServerTalosSideChainController.LiftBottom, 0f);

        public override void EntityInitialize()
        {
            Timer = 0f;
        }

        public override void Update(GameTime gameTime)
        {
            if (State == -1)
            {
                Timer -= Entity.Fdt;
                Lift = CandideMathHelper.From0To1Between(Timer, ServerTalosSideChainController.TransitionTime, 0f);
            }
            else if (State == 1)
            {
                Timer -= Entity.Fdt;
                Lift = CandideMathHelper.From1To0Between(Timer, ServerTalosSideChainController.TransitionTime, 0f);
            }

            // After expiry the loop is stopped again on every frame. While Timer is still
            // positive, the loop is advanced and follows the chain's position.
            if (Timer <= 0f)
            {
                _chainMovementAudioEvent?.Stop(true);

                if (State == -1 && !_hasPlayedEndSound)
                {
                    Entity.EmitSoundOneShot("event:/creature/Talos/talos_chain_end");
                    _hasPlayedEndSound = true;
                }
            }
            else
            {
                _chainMovementAudioEvent?.Update(Entity.Fdt);
                _chainMovementAudioEvent?.SetPosition(Entity.Position);
            }

            Entity.CarryingOffset = new Vector3(Entity.CarryingOffset.X, Entity.CarryingOffset.Y, LiftHeight);
        }

        public override void OnServerSetState(int state)
        {
            var oldState = State;
            base.OnServerSetState(state);

            // Repeated states from the server are ignored, so the timer and sound are not
            // restarted.
            if (oldState == state)
                return;

            Timer = ServerTalosSideChainController.TransitionTime;

            // The loop is created once per chain, owned by its entity, and replayed on each later
            // state change. Clearing _hasPlayedEndSound lets the next rise play its end sound
            // again.
            if (_chainMovementAudioEvent == null)
            {
                _chainMovementAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/Talos/talos_chain_looping"), ownerEntity: Entity);
            }

            _chainMovementAudioEvent?.Play();
            _hasPlayedEndSound = false;
        }

        // Server messages: (characterId, offset) attaches a carried entity, a bool starts lowering the chain.
        public override void ReceiveEntityControllerMessage(object message)
        {
            if (message is (Guid characterId, Vector2 positionOffset))
            {
                if (GameState.Entities.TryGetValue(characterId, out var attachedEntity))
                {
                    attachedEntity.MaskRef.SetFlag(Components.Component.Attached);

                    Entity.TryAttach(attachedEntity, true);
                    Entity.CarryingOffset = new Vector3(positionOffset, LiftHeight);
                    // Unlike the floor pit's attach, this also marks the carried entity as allowed
                    // in pits.
                    attachedEntity.IsAllowedInPits = true;

                    if (attachedEntity.Mask.HasFlags(Components.Component.CanAttach))
                    {
                        attachedEntity.FactionMaskRef.SetFlag(Components.FactionMask.Other);
                    }
                }
            }
            else if (message is bool)
            {
                // Any bool starts lowering the chain with Timer at 0.
                State = 1;
                Timer = 0f;
            }
        }

        public override void BeforeRender()
        {
            var spriteSheet = Entity.SpriteSheet;
            var position = Entity.Position.ToXzy();

            DrawChainSprite(spriteSheet, position, 0);
        }

        /// <summary>
        /// Static, so a chain sprite can be drawn at any swizzled position and frame without an
        /// instance; BeforeRender always passes frame 0.
        /// </summary>
        internal static void DrawChainSprite(SpriteSheet spriteSheet, Vector3 position, int frame)
        {
            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Texture = spriteSheet.Texture,
                NormalMap = spriteSheet.NormalMap,
                MetalMap = spriteSheet.MetalMap,
                Color = Vector4.One,
                Frame = spriteSheet.GetFrame(frame),
                NoShadows = true,
                Position = position
            });
        }
    }
}
