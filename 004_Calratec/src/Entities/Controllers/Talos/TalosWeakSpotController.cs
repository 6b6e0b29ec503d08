/*
 * Drives a boss weak spot's head on the client from a bit-packed server State. Update follows the
 * parent arena offset, advances Timer and LitTimer, keeps the head inert at 1000 health while
 * armoured or lit, and steps a steam animation state machine whose transitions all depend on
 * VisualState == 1. OnDamaged discards non-tool hits on an armoured head. BeforeRender maps the
 * full State to a head frame, places the light, fades it from Timer or LitTimer, and draws the
 * current steam frame as a flat sprite. Timer is zeroed on every frame of erupt_loop, so
 * afterwards it measures time since the steam ended.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;
using Shared.Entity.Components;
using System.Numerics;
using System.Text;
using Color = Microsoft.Xna.Framework.Color;
using Combat = Shared.Combat;
using Components = Shared.Entity.Components;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace Calratec.Entities.Controllers.Talos
{
    // Client controller for a weak spot head. The low 5 state bits hold the visual state
    // (1 = steam, 2 or 3 = armoured), bit 32 marks damage, bit 64 a lit head and bit 128 dying.
    // It picks the head frame, runs the steam animation and drives the head light.
    public class TalosWeakSpotController : AbstractController
    {
        //   0 - Head is open
        //   1 - Head has steam
        //   2 - Head is armoured
        //   3 - Head is armoured
        //  32 - Head has been damaged
        //  64 - Head is lit
        // 128 - Head is dying
        [Unmanaged]
        public TalosArenaController Parent;
        /// <summary>
        /// Spawn position; every Update rebuilds Position from it plus the parent's offset.
        /// </summary>
        public Vector3 BasePos;
        public Vector3 BaseMeshOffset;
        /// <summary>
        /// Steam vent animation built in EntityInitialize; every transition condition reads
        /// VisualState.
        /// </summary>
        private EntitySpacAnimationStateMachine _steamAnimationStateMachine;

        /// <summary>
        /// The low 5 bits of State. For example, State 98 (64 + 32 + 2) gives VisualState 2, with
        /// the damaged and lit bits also set.
        /// </summary>
        public int VisualState => State & 31;
        public bool IsDamaged => (State & 32) != 0;
        public bool IsLit => (State & 64) != 0;
        public bool IsDying => (State & 128) != 0;
        public bool IsArmoured => VisualState is 2 or 3;

        /// <summary>
        /// The initial Entity.Frame. It is the base for the head frame chosen in BeforeRender and
        /// also selects the mesh offset nudge.
        /// </summary>
        public int FrameOffset;
        /// <summary>
        /// Seconds the head has been lit. Once the light goes off, it is clamped to 0.3 and counted
        /// down to drive the fade.
        /// </summary>
        public float LitTimer;

        public override void EntityInitialize()
        {
            BaseMeshOffset = Entity.MeshOffset;
            BasePos = Entity.Position;
            FrameOffset = Entity.Frame;

            var spac = SpacDataBase.GetSpacOrCrash("boss/talos/steam_vent");

            // While VisualState is 1, steam cycles inactive, then erupt, then erupt_loop. When it
            // stops being 1, erupt_loop goes through erupt_to_inactive back to inactive and erupt
            // drops straight to inactive; erupt_to_inactive returns to erupt_loop if steam
            // resumes.
            _steamAnimationStateMachine = new EntitySpacAnimationStateMachine(
                spac,
                new[]
                {
                    new State("inactive", true),
                    new State("erupt", false),
                    new State("erupt_loop", true),
                    new State("erupt_to_inactive", false)
                },
                new[]
                {
                    new Transition("inactive", "erupt", () => VisualState == 1),
                    new Transition("erupt_loop", "erupt_to_inactive", () => VisualState != 1),
                    new Transition("erupt", "erupt_loop", () => VisualState == 1),
                    new Transition("erupt", "inactive", () => VisualState != 1),
                    new Transition("erupt_to_inactive", "inactive", () => VisualState != 1),
                    new Transition("erupt_to_inactive", "erupt_loop", () => VisualState == 1)
                });

            // A head that spawns already steaming starts in erupt_loop, skipping the erupt
            // animation. It plays the steam sound here because Update only plays it on entering
            // erupt.
            if (VisualState == 1)
            {
                _steamAnimationStateMachine.SetState("erupt_loop", false);
                Entity.EmitSoundOneShot("event:/creature/Talos/talos_weak_spot_steam");
            }
            else
            {
                _steamAnimationStateMachine.SetState("inactive", false);
            }

            _steamAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _steamAnimationStateMachine.Args.Horizontal3DPlane = true;
        }

        public override void Update(GameTime gameTime)
        {
            Entity.Position = BasePos + (Parent?.BaseOffset ?? Vector3.Zero);

            // Timer counts up; the erupt_loop check below resets it.
            Timer += Entity.Fdt;

            if (IsLit)
            {
                LitTimer += Entity.Fdt;
            }
            else
            {
                // Clamping first caps the fade-out at 0.3 seconds however long the head was lit.
                // After 2 seconds lit, LitTimer drops from 0.3 and passes 0 about 0.3 seconds
                // later; from then on each frame clamps it to 0 and subtracts again, so it stays
                // just below 0.
                LitTimer = MathHelper.Clamp(LitTimer, 0, 0.3f);
                LitTimer -= Entity.Fdt;
            }

            // Dying takes priority: a dying head is never inert. Otherwise an armoured or lit head
            // is inert and its health is refilled to 1000 on every frame.
            if (IsDying)
            {
                Entity.MaskRef.RemoveFlag(Components.Component.Inert);
            }
            else if (IsArmoured || IsLit)
            {
                Entity.MaskRef.SetFlag(Components.Component.Inert);
                Entity.Health = 1000;
                Entity.MaxHealth = 1000;
            }
            else
            {
                Entity.MaskRef.RemoveFlag(Components.Component.Inert);
            }

            // The previous state name is kept so the steam sound plays only on the frame the
            // machine enters erupt.
            var oldState = _steamAnimationStateMachine.CurrentState?.StateName;
            _steamAnimationStateMachine.Update(Entity, Entity.Fdt);

            if (_steamAnimationStateMachine.CurrentState.StateName == "erupt" && oldState != "erupt")
            {
                Entity.EmitSoundOneShot("event:/creature/Talos/talos_weak_spot_steam");
            }

            // Holding Timer at 0 during the loop makes it measure time since steam left
            // erupt_loop, which drives the 0.3 second light fade in BeforeRender.
            if (_steamAnimationStateMachine.CurrentState.StateName == "erupt_loop")
            {
                Timer = 0;
            }
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            // Zero or negative damage passes through untouched.
            if (damageResult.TotalDamageTaken <= 0f)
                return;

            // An armoured head cancels every non-tool hit by zeroing the damage and not counting
            // it as a hit, and sends tool hits to the rock-tool handler. An unarmoured head takes
            // all damage and only adds the hit sound for tools.
            if (IsArmoured)
            {
                if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Tool)
                {
                    damageResult.CountAsHit = false;
                    damageResult.TotalDamageTaken = 0;
                    return;
                }

                ClientToolDamageHelper.HandleRockToolDamage(Entity, damageResult, true);
            }
            else
            {
                if (damageResult.DamageInfo.DamageSourceType == DamageSourceType.Tool)
                {
                    Entity.EmitSoundOneShot("event:/creature/Talos/talos_weak_spot_hit");
                }
            }
        }

        public override void OnServerSetState(int state)
        {
            base.OnServerSetState(state);
        }

        public override bool OnOutOfHealth(DamageResult damageResult)
        {
            // Running out of health clears the Inert flag before returning false.
            Entity.MaskRef.RemoveFlag(Components.Component.Inert);
            return false;
        }

        /// <summary>
        /// Unlike the floor pit version, a strength of 0 still leaves the light flag on. Colour and
        /// radius scale linearly, so strength 0.5 gives radius 14.4.
        /// </summary>
        private void SetLightProperties(float strength)
        {
            Entity.MaskRef.SetFlag(Components.Component.EntityLightSource);

            Entity.LightSourceColor = new Vector3(10, 6.5f, 0) * strength;
            Entity.LightSourceAttenuation = new Vector3(0.5f, 36, 0);
            Entity.LightSourceDrawEntityShadows = false;
            Entity.LightSourceSelfShadow = false;
            Entity.LightSourceDrawShadows = false;
            Entity.LightSourceRadius = 96 * 0.3f * strength;
            Entity.LightSourceHardness = 0.33f;
            Entity.LightSourceType = Components.LightSourceComponentType.Standard;
        }

        public override void BeforeRender()
        {
            // The full State, flags included, picks a frame relative to FrameOffset: State 98
            // gives FrameOffset + 3 and State 131 gives FrameOffset + 6. Steam state 1 shares
            // frames with open state 0 (1, 33 and 65 map like 0, 32 and 64), and any unlisted
            // state falls back to frame 0.
            Entity.Frame = FrameOffset + State switch
            {
                2 => 0,
                66 => 1,
                34 => 2,
                98 => 3,
                0 => 4,
                64 => 5,
                3 => 6,
                67 => 7,
                35 => 8,
                99 => 9,
                32 => 10,
                96 => 11,
                4 => 12,
                1 => 4,
                33 => 10,
                65 => 5,
                69 => 5,
                128 => 10,
                131 => 6,
                195 => 7,
                163 => 8,
                227 => 9,
                160 => 10,
                224 => 11,
                132 => 12,
                _ => 0
            };

            // Comparing FrameOffset with multiples of ColumnCount tells which sheet row the head
            // starts on. Each of the first four rows gets its own small nudge, and any other
            // offset keeps only the base nudge.
            var meshOffset = Entity.MeshOffset + new Vector3(24, 8, 0);

            if (FrameOffset == 0)
            {
                meshOffset += new Vector3(0, 2, 0);
            }
            else if (FrameOffset == Entity.SpriteSheet.ColumnCount)
            {
                meshOffset += new Vector3(0, 1, 0);
            }
            else if (FrameOffset == Entity.SpriteSheet.ColumnCount * 2)
            {
                meshOffset += new Vector3(1, 1, 0);
            }
            else if (FrameOffset == Entity.SpriteSheet.ColumnCount * 3)
            {
                meshOffset += new Vector3(-2, 0, 0);
            }

            // The light sits a fixed distance above the adjusted mesh offset, so it follows the
            // same per-row nudge.
            Entity.LightSourceOffset = meshOffset + new Vector3(0, 12, 6);

            // Handle inactive => lit&steam time
            var hasSteam = _steamAnimationStateMachine.CurrentState.StateName != "inactive";

            // In inactive and erupt_to_inactive, the steam light fades with CubeOut over 0.3
            // seconds of Timer and is removed once Timer reaches 0.3. During erupt it grows with
            // the animation progress through QuadIn, and erupt_loop holds it at full strength.
            if (_steamAnimationStateMachine.CurrentState.StateName is "inactive" or "erupt_to_inactive")
            {
                if (Timer >= 0.3f)
                {
                    Entity.MaskRef.RemoveFlag(Components.Component.EntityLightSource);
                }
                else
                {
                    var lightStrength = CandideMathHelper.From1To0Between(Timer, 0, 0.3f).CubeOut(); //0.3 seconds
                    SetLightProperties(lightStrength);
                }
            }
            else if (_steamAnimationStateMachine.CurrentState.StateName is "erupt")
            {
                var lightStrength = _steamAnimationStateMachine.CurrentState.GetAnimationProgress().QuadIn();
                SetLightProperties(lightStrength);
            }
            else
            {
                SetLightProperties(1);
            }

            // The lit glow shows only without steam, and erupt_to_inactive still counts as steam.
            // It fades in over 0.3 seconds of LitTimer while lit and out over the clamped 0.3
            // seconds afterwards, reaching 0.66 of full strength when armoured. It then overrides
            // the colour and radius just set.
            if (LitTimer > 0 && !hasSteam)
            {
                var strength = IsArmoured ? 0.66f : 1;

                if (IsLit)
                {
                    strength *= CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(LitTimer, 0, 0.3f)); //0.3 seconds
                }
                else
                {
                    strength *= CandideMathHelper.From1To0Between(LitTimer, 0.3f, 0).CubeOut(); //0.3 seconds
                }

                SetLightProperties(strength);
                Entity.LightSourceColor = new Vector3(4, 8.5f, 20) * strength;
                Entity.LightSourceRadius = (IsArmoured ? 8 : 7) * strength * 1.5f;
                return;
            }

            // In inactive with no glow, the light is switched off and nothing is drawn.
            if (!hasSteam)
            {
                Entity.MaskRef.RemoveFlag(Components.Component.EntityLightSource);
                return;
            }

            //render steam
            var sprite = _steamAnimationStateMachine.GetCurrentSpacFrame().Sprites[0];
            // Only the first sprite of the current steam frame is drawn, taken from the sprite
            // sheet that sprite names.
            var spriteSheet = _steamAnimationStateMachine.Spac.SpriteSheets[sprite.SpriteSheetIndex];

            var position = Entity.Position.ToXzy() + meshOffset;
            var orientationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2);
            // The negative height in the scale mirrors the sprite on those axes, and the rotation
            // lays it flat. It is drawn 16 units along Y from the head's mesh-offset position.
            var scaleMatrix = Matrix.CreateScale(spriteSheet.SpriteWidth, -spriteSheet.SpriteHeight, -spriteSheet.SpriteHeight);
            var transformationMatrix = scaleMatrix * orientationMatrix;
            transformationMatrix.Translation = position + new Vector3(0, 16, 0);

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Color = Vector4.One,
                Texture = spriteSheet.Texture,
                NormalMap = spriteSheet.NormalMap,
                MetalMap = spriteSheet.MetalMap,
                Frame = spriteSheet.GetFrame(sprite.Frame),
                Matrix = transformationMatrix,
                HasMatrix = true,
                UsePositionBasedUv = true
            });
        }

        public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
        {
            return (string.Empty, null);
        }
    }
}
