/*
 * Animates a client-side boss floor platform from server states, where State % 4 picks the phase
 * and bit 4 (IsSuper) selects the bridge variant, which has its own bottom height and transition
 * time. OnServerSetState and server messages set State and reload Timer. Update counts Timer down,
 * turns it into Lift and writes the resulting height into the shape and the carrying offset, and
 * BeforeRender derives the light and the drawn sprite from the same State and Timer. Super
 * platforms share one looping bridge sound through static fields: entering state 4 counts a tile
 * in and starts the loop, each tile's timer expiry counts it out, and the last one out stops it.
 */
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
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
    // Client controller for the Talos floor pit boss mechanism (state 0 = down,
    // 1 = warning, 2 = transition, 4 = bridge). Drives the lift height, the warning/bridge lights and
    // the looping bridge audio.
    public class TalosFloorPitController : AbstractController
    {
        /// <summary>
        /// One looping bridge sound shared by every instance of this controller. The first super
        /// platform entering state 4 creates it, and it is released when the tile count reaches
        /// zero, when a transition message arrives or when any instance unloads.
        /// </summary>
        private static AudioEvent _masterBridgeLoop;
        /// <summary>
        /// Number of super platforms currently moving as a bridge. It goes up on each entry into
        /// state 4, goes down when that platform's timer expires, and is forced back to 0 whenever
        /// the loop is released.
        /// </summary>
        private static int _movingBridgeTilesCount;

        // Current 3D height of the floor pit platform (interpolated from lift progress, quad-out easing).
        public float LiftHeight => CandideMathHelper.InterpolateBetween(Lift.QuadOut(), IsSuper ? ServerTalosFloorPitController.SuperLiftBottom : ServerTalosFloorPitController.LiftBottom, 0f);

        /// <summary>
        /// Bit 4 marks the super variant, so states 4, 5 and 6 are the super forms of phases 0, 1
        /// and 2.
        /// </summary>
        public bool IsSuper => (State & 4) == 4;

        /// <summary>
        /// Lift progress, rewritten each Update from the timer. It is held at 1 during the warning
        /// phase and passed through QuadOut into LiftHeight.
        /// </summary>
        public float Lift;

        // Position of the master bridge audio loop, captured while a super (bridge) floor pit is lifting.
        private static Vector3 _masterBridgeAudioPosition;

        /// <summary>
        /// Starts with no pending timer and switches off the entity's own drawing, because
        /// BeforeRender draws the platform as an immediate sprite instead.
        /// </summary>
        public override void EntityInitialize()
        {
            Timer = 0.0f;
            Entity.Visible = false;
        }

        public override void Update(GameTime gameTime)
        {
            // State % 4 strips the super bit: State 6 gives phase 2 with IsSuper true, and State 4
            // gives phase 0.
            var normalizedState = State % 4;
            var transitionTime = IsSuper ? ServerTalosFloorPitController.SuperTransitionTime : ServerTalosFloorPitController.TransitionTime;

            // Phases 0 and 2 both count Timer down and compute Lift from it against a range
            // starting at transitionTime; phase 0's range ends at 0 and phase 2's at half the
            // transition time. Phase 1 also counts down but holds the platform fully lifted, and
            // any other phase leaves Lift unchanged.
            if (normalizedState == 0)
            {
                Timer -= Entity.Fdt;
                Lift = CandideMathHelper.From0To1Between(Timer, transitionTime, 0f);
            }
            else if (normalizedState == 2)
            {
                Timer -= Entity.Fdt;
                Lift = CandideMathHelper.From1To0Between(Timer, transitionTime, transitionTime / 2f);
            }
            else if (normalizedState == 1)
            {
                Timer -= Entity.Fdt;
                Lift = 1f;
            }

            // While a super platform is still moving, its position becomes the shared loop's
            // position. With several moving tiles, the last one updated in a frame wins.
            if (normalizedState == 0 && IsSuper && Timer > 0f)
            {
                _masterBridgeAudioPosition = Entity.Position;
            }

            // Bridge deactivation: when state-4 timer expires, count down and stop sound when last tile complete
            if (State == 4 && Timer <= 0f && Timer + Entity.Fdt > 0f) // just expired
            {
                // Timer + Fdt > 0 means Timer was above zero before this frame's subtraction, so
                // the count drops once per expiry. For example, Timer 0.01 with Fdt 0.016 becomes
                // -0.006 and passes, but the next frame's -0.022 does not.
                _movingBridgeTilesCount--;
                // The shared loop is stopped and dropped, and the count clamped back to 0, only
                // when the last moving tile has expired.
                if (_movingBridgeTilesCount <= 0 && _masterBridgeLoop != null)
                {
                    if (_masterBridgeLoop.Playing)
                        _masterBridgeLoop.Stop(true);
                    _masterBridgeLoop = null;
                    _movingBridgeTilesCount = 0;
                }
            }

            // While the loop plays, each Update moves it to the captured bridge position and
            // advances it by this frame's delta.
            if (_masterBridgeLoop != null && _masterBridgeLoop.Playing)
            {
                if (_movingBridgeTilesCount <= 0)
                {
                    // Safety: stop if count reached 0
                    if (_masterBridgeLoop.Playing)
                        _masterBridgeLoop.Stop(true);
                    _masterBridgeLoop = null;
                }
                else
                {
                    _masterBridgeLoop.SetPosition(_masterBridgeAudioPosition);
                    _masterBridgeLoop.Update(Entity.Fdt);
                }
            }

            // The collision height and the Z of the carrying offset both follow LiftHeight, so
            // attached entities rise and sink with the platform.
            Entity.Shape.Height3D = LiftHeight;
            Entity.CarryingOffset = new Vector3(Entity.CarryingOffset.X, Entity.CarryingOffset.Y, LiftHeight);
        }

        public override void OnServerSetState(int state)
        {
            // The state is read before the base call stores the new one, so a repeated state from
            // the server neither restarts the timer nor replays sounds.
            var prevState = State;
            base.OnServerSetState(state);

            if (prevState == state)
                return;

            var normalizedState = State % 4;
            var transitionTime = IsSuper ? ServerTalosFloorPitController.SuperTransitionTime : ServerTalosFloorPitController.TransitionTime;

            // Every real state change restarts the countdown at the transition time, and the
            // warning phase replaces it with WarningTime.
            Timer = transitionTime;

            if (normalizedState == 1)
            {
                Timer = ServerTalosFloorPitController.WarningTime;
                // Only the plain platform plays the light-up sound; the super variant also gets no
                // warning light in BeforeRender.
                if (!IsSuper)
                {
                    Entity.EmitSoundOneShot("event:/creature/Talos/talos_elevator_light_up");
                }
            }
            else if (normalizedState == 2)
            {
                Entity.EmitSoundOneShot("event:/creature/Talos/talos_elevator_moving");
            }
            else if (normalizedState == 0 && IsSuper)
            {
                // Entering state 4 adds one moving tile. Only the first tile, while no loop
                // exists, creates and starts the shared bridge loop; later tiles reuse it.
                _movingBridgeTilesCount++;
                if (_masterBridgeLoop == null)
                {
                    _masterBridgeLoop = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/Talos/talos_bridge_platform_looping"));
                    _masterBridgeLoop.Play();
                }
            }
        }

        /// <summary>
        /// Turns the entity's light on and sizes it by strength, or removes the light flag when
        /// strength is 0 or less. The radius scales linearly, so strength 0.5 gives radius 8, and
        /// the offset keeps the light 8 units above the current lift height.
        /// </summary>
        private void SetLightProperties(float strength)
        {
            if (strength <= 0f)
            {
                Entity.MaskRef.RemoveFlag(Components.Component.EntityLightSource);
                return;
            }

            Entity.MaskRef.SetFlag(Components.Component.EntityLightSource);

            Entity.LightSourceColor = new Vector3(15, 0.5f, 0) * 0.5f * strength;
            Entity.LightSourceColor = new Vector3(2.5f, 5, 1) * 0.65f * strength;
            Entity.LightSourceAttenuation = new Vector3(1.0f, 120, 16);
            Entity.LightSourceDrawEntityShadows = false;
            Entity.LightSourceSelfShadow = false;
            Entity.LightSourceDrawShadows = false;
            Entity.LightSourceRadius = 16.0f * strength;
            Entity.LightSourceHardness = 0.1f;
            Entity.LightSourceOffset = new Vector3(0, LiftHeight + 8, 0);
            Entity.LightSourceType = Components.LightSourceComponentType.Standard;
        }

        public override void BeforeRender()
        {
            var normalizedState = State % 4;
            var isSuper = IsSuper;
            var transitionTime = isSuper ? ServerTalosFloorPitController.SuperTransitionTime : ServerTalosFloorPitController.TransitionTime;

            // Only the plain platform shows a light. In warning its strength comes from the first
            // 0.25 seconds of the WarningTime countdown, and in transition from the first second
            // of the transitionTime countdown, both eased by Smooth. Phase 0 always removes the
            // light.
            if (normalizedState == 1)
            {
                if (!isSuper)
                {
                    var lightStrength = CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(Timer, ServerTalosFloorPitController.WarningTime, ServerTalosFloorPitController.WarningTime - 0.25f));
                    SetLightProperties(lightStrength);
                }
            }
            else if (normalizedState == 2)
            {
                if (!isSuper)
                {
                    var lightStrength = CandideMathHelper.Smooth(CandideMathHelper.From1To0Between(Timer, transitionTime, transitionTime - 1.0f));
                    SetLightProperties(lightStrength);
                }
            }
            else
            {
                Entity.MaskRef.RemoveFlag(Components.Component.EntityLightSource);
            }

            var spriteSheet = Entity.SpriteSheet;

            // The sprite is scaled to 32 units, rotated -90 degrees about X to lie flat and placed
            // 16 units along Z from the swizzled position. The bridge copy is then raised by
            // LiftHeight on Y.
            var position = Entity.Position.ToXzy();
            var orientationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2);
            var scaleMatrix = Matrix.CreateScale(32f, 32, 32);
            var transformationMatrix = scaleMatrix * orientationMatrix;
            transformationMatrix.Translation = position + new Vector3(0, 0, 16);

            var bridgeTransformationMatrix = transformationMatrix;
            bridgeTransformationMatrix.Translation += new Vector3(0, LiftHeight, 0);

            // Warning and transition use frame 3 and every other phase uses frame 1, but the super
            // variant swaps frame 3 for frame 2. So State 5 (super warning) draws frame 2 and
            // State 4 draws frame 1.
            var frame = 0;
            switch (normalizedState)
            {
                case 1:
                    frame = 3;
                    break;

                case 2:
                    frame = 3;
                    break;

                default:
                    frame = 1;
                    break;
            }

            if (isSuper && frame == 3)
            {
                frame = 2;
            }

            var color = Vector4.One;

            // A super platform in transition fades its alpha with QuadOut as Timer runs down from
            // SuperTransitionTime. Once alpha reaches 0, the sprite is not submitted at all.
            if (isSuper && normalizedState == 2)
            {
                color.W = CandideMathHelper.From1To0Between(Timer, ServerTalosFloorPitController.SuperTransitionTime, 0f).QuadOut();
            }

            if (color.W <= 0f)
                return;

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Color = color,
                Texture = spriteSheet.Texture,
                MetalMap = spriteSheet.MetalMap,
                NormalMap = spriteSheet.NormalMap,
                Frame = spriteSheet.GetFrame(frame),
                Matrix = bridgeTransformationMatrix,
                HasMatrix = true,
                UsePositionBasedUv = true
            });
        }

        // Server messages: (characterId, offset) attaches a carried entity, a float restarts the lift timer,
        // a bool starts the transition and stops the bridge loop.
        public override void ReceiveEntityControllerMessage(object message)
        {
            // An attach message sets the Attached flag on the carried entity, attaches it and
            // places it at the given horizontal offset at the current lift height. Entities that
            // can attach also get the Other faction flag, and unknown ids are ignored.
            if (message is (Guid characterId, Vector2 positionOffset))
            {
                if (GameState.Entities.TryGetValue(characterId, out var attachedEntity))
                {
                    attachedEntity.MaskRef.SetFlag(Components.Component.Attached);

                    Entity.TryAttach(attachedEntity, true);
                    Entity.CarryingOffset = new Vector3(positionOffset, LiftHeight);

                    if (attachedEntity.Mask.HasFlags(Components.Component.CanAttach))
                    {
                        attachedEntity.FactionMaskRef.SetFlag(Components.FactionMask.Other);
                    }
                }
            }
            else if (message is float timer)
            {
                // A float message jumps straight to phase 0 with the supplied countdown and leaves
                // the super bit cleared.
                State = 0;
                Timer = timer;
            }
            else if (message is bool)
            {
                // The bool's value is never read: any bool starts phase 2 with Timer at 0. Because
                // both fields are static, the bridge loop and tile count are cleared for every
                // instance.
                State = 2;
                Timer = 0f;
                // Stop bridge when transitioning
                if (_masterBridgeLoop != null)
                {
                    if (_masterBridgeLoop.Playing)
                        _masterBridgeLoop.Stop(true);
                    _masterBridgeLoop = null;
                }
                _movingBridgeTilesCount = 0;
            }
        }

        // Ensure static audio state is cleared when entity unloads (e.g., leaving area)
        public override void EntityUnload()
        {
            // The loop and count are static, so unloading any one platform silences and resets the
            // bridge sound for all other platforms too.
            if (_masterBridgeLoop != null)
            {
                if (_masterBridgeLoop.Playing)
                    _masterBridgeLoop.Stop(true);
                _masterBridgeLoop = null;
            }
            _movingBridgeTilesCount = 0;
        }
    }
}
