/*
 * Runs the client side of the Talos boss arena: it finds the arena's child controllers and
 * entrance blocker, follows the integer State set by the server, and plays each state's timed
 * sounds, screen shakes, camera trauma and music changes. On the first Update, Setup scans every
 * entity wrapper once and links weak spots, shoulders and the boss chain to this controller
 * through their Parent field. Each Update advances TimeInState, recomputes BaseOffset (which
 * BeforeRender and the boss chain add to their positions) and dispatches to a per-state method.
 * OnServerSetState zeroes the timers those methods measure from, and
 * ReceiveEntityControllerMessage records the weak spot hit last for the death sequence.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Systems;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.MusicAmbienceSystems;
using Calratec.Text;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities.ControllerSets.Talos;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using System;
using System.Collections.Generic;

namespace Calratec.Entities.Controllers.Talos
{
    public class TalosArenaController : AbstractController
    {      
        /// <summary>
        /// Static, so every arena instance shares these sheets. BeforeRender draws the body with
        /// frame 0 or 1 and both chain sheets with frame 0.
        /// </summary>
        public readonly static SpriteSheet BodySprite = Content.SpriteSheet("media/sprites/boss/talos/talos_body", 544, 528);
        public readonly static SpriteSheet ChainsSprite = Content.SpriteSheet("media/sprites/boss/talos/talos_chains");
        public readonly static SpriteSheet BackChainsSprite = Content.SpriteSheet("media/sprites/boss/talos/talos_chains_back");
        
        /// <summary>
        /// Last value sent to the boss music "Transition" parameter. SetMusicParameterValue
        /// compares against it so that the FMOD call happens only on a change. It starts at 0, so a
        /// first request for 0 sends nothing.
        /// </summary>
        [Unmanaged]
        private int _musicParameterValue;
        
        /// <summary>
        /// Found by Setup among entities without the Base component. Its NoEntityCollision is set
        /// true in Setup, false on entering state 3 and throughout state 11, and true again after 9
        /// time units in state 6. It stays null if no entity matches, and every use checks for
        /// that.
        /// </summary>
        public EntityWrapper EntranceBlockEntity;
        /// <summary>
        /// Compared with the BaseGuid of entities lacking the Base component, to pick out the
        /// entrance blocker.
        /// </summary>
        public readonly static Guid EntranceCollisionBlockId = Guid.Parse("4c95e4d2-0bab-4fbe-a3aa-afe0f1d3a352");
        
        [Unmanaged]
        private List<TalosWeakSpotController> _weakSpots;
        [Unmanaged]
        private List<TalosShoulderController> _shoulders;
        /// <summary>
        /// Holds the last boss chain that Setup found; if there are several, the later one wins.
        /// When this is null, Step4 skips its explosion.
        /// </summary>
        [Unmanaged]
        private TalosBossChainController? _bossChain;
        
        /// <summary>
        /// Area whose world items are stabilized on every Update. BeforeRender rebuilds the same
        /// rectangle from the same points instead of reading this field.
        /// </summary>
        public RectangleF ArenaArea;

        /// <summary>
        /// Index of the weak spot hit last, 0 by default. Step1 explodes at that spot and Step2
        /// skips it.
        /// </summary>
        private int _lastHitWeakSpot;

        /// <summary>
        /// Sum of Entity.Fdt since the last server state change; every timeline in the update
        /// methods measures from it.
        /// </summary>
        public float TimeInState;
        /// <summary>
        /// Recomputed on every Update from State and TimeInState. It is added to the drawn body
        /// position and to the boss chain's position, so both move together.
        /// </summary>
        public Vector3 BaseOffset;

        /// <summary>
        /// Counts the chain-drop cues already played in the current state. It is -1 after each
        /// state change, so each cue in UpdateTransition2A and UpdatePrePhase2 fires once even
        /// though the check runs every frame.
        /// </summary>
        private int _currentChainNotch;
        /// <summary>
        /// Step counter for the state 5 death sequence. It is reset on entering state 5, and each
        /// step raises it by one.
        /// </summary>
        private int _deathSequence;
        
        public override void EntityInitialize()
        {
            // The two points are (704, 560) and (1072, 755).
            ArenaArea = RectangleF.CreateFrom(
                new Vector2(704, 720-160), 
                new Vector2(1072, 720+35));
            // Both lists must exist before Setup appends to them on the first Update.
            _weakSpots  = new();
            _shoulders  = new();
        }

        //0 inactive
        //1 transition 1
        //2/11 phase 1
        //3 transition 2 A
        //4 phase 2
        //5 transition 3
        //6 dead
        private bool _setup;
        
        /// <summary>
        /// Setup runs first, so the entrance block and children are known before any state logic.
        /// States 2 and 11 share UpdatePhase1. A State with no case still gets the shared per-frame
        /// work above the switch.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The one-time scan runs on the first frame rather than in EntityInitialize; later
            // calls return at once through _setup.
            Setup();
            
            var dt  = Entity.Fdt;
            TimeInState += dt;

            // Because OnServerSetState zeroes TimeInState, this offset starts again from the
            // beginning of each state.
            BaseOffset      = ServerTalosArenaController.GetBaseOffset(State, TimeInState);
            
            // Runs in every state, including 0 and 6, because it sits before the switch.
            WorldItemSystem.StabilizeWorldItems(ArenaArea, 64, dt);
            ParticleSystem.SpeedUpFadeOfParticles(7.8f);

            switch (State)
            {
                case 0: UpdateInactive(dt); break;
                case 1: UpdateTransition1(dt); break;
                case 2: UpdatePhase1(dt); break;
                case 11: UpdatePhase1(dt); break; 
                case 3: UpdateTransition2A(dt); break;
                case 7: UpdateTransition2B(dt); break;
                case 8: UpdateTransition2C(dt); break;
                case 9: UpdateTransition2D(dt); break;
                case 10: UpdatePrePhase2(dt); break;
                case 4: UpdatePhase2(dt); break;
                case 5: UpdateTransition3(dt); break;
                case 6: UpdateDead(dt); break;
            }
        }
        
        /// <summary>
        /// Entities without the Base component are only checked against EntranceCollisionBlockId
        /// and otherwise skipped. The rest are matched by controller type, given this controller as
        /// Parent and stored. An entity that matches none of the three types is ignored. Because
        /// Setup runs once, children created after the first frame are never picked up.
        /// </summary>
        public void Setup()
        {
            if (_setup) return;
            _setup  = true;

            foreach (var entity in Entity.System.GetEntityWrappers())
            {
                if (!entity.Mask.HasFlags(Component.Base))
                {
                    if (entity.BaseGuid == EntranceCollisionBlockId)
                    {
                        EntranceBlockEntity = entity;
                        // Leaves the entrance passable from setup until the server moves to state
                        // 3.
                        EntranceBlockEntity.NoEntityCollision = true;
                    }

                    continue;
                }
                
                if (entity.Controller is TalosWeakSpotController weakSpot)
                {
                    weakSpot.Parent = this;
                    _weakSpots.Add(weakSpot);
                    continue;
                }

                if (entity.Controller is TalosShoulderController shoulderBar)
                {
                    shoulderBar.Parent = this;
                    _shoulders.Add(shoulderBar);
                    continue;
                }

                if (entity.Controller is TalosBossChainController chain)
                {
                    chain.Parent = this;
                    _bossChain = chain;
                    continue;
                }
            }
        }

        /// <summary>
        /// Every state change zeroes TimeInState and rewinds _currentChainNotch before the
        /// per-state cues, so timelines restart even when the same state is set again.
        /// </summary>
        public override void OnServerSetState(int state)
        {
            base.OnServerSetState(state);
            TimeInState = 0;
            // -1 lets the first cue of a timeline (notch 0, or drop index 0) pass its check.
            _currentChainNotch = -1;

            // Entering state 3 closes the entrance by turning entity collision back on for the
            // blocker.
            if (state == 3)
            {
                VfxPlayer.PlayScreenShake(0.12f, 0.6f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                if (EntranceBlockEntity != null)
                {
                    EntranceBlockEntity.NoEntityCollision = false;
                }
            }

            if (state == 11)
            {

                VfxPlayer.PlayScreenShake(0.25f, 0.5f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
            }
            
            if (state == 10)
            {
                VfxPlayer.PlayScreenShake(0.25f, 0.5f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
            }

            // Restarts the five-step death sequence run by UpdateTransition3.
            if (state == 5)
            {
                _deathSequence = 0;
            }
        }
        
        private void UpdateInactive(float dt)
        {
            
        }

        private void UpdateTransition1(float dt)
        {
            
        }
        
        /// <summary>
        /// In state 11 the blocker's collision is re-applied every frame; state 2 leaves it as it
        /// is.
        /// </summary>
        private void UpdatePhase1(float dt)
        {
            if (State == 11 && EntranceBlockEntity != null)
            {
                EntranceBlockEntity.NoEntityCollision = false;
            }
        }
        
        /// <summary>
        /// Two chain drops: the first cue at t = 1.25 and the second at p = 1.25 + 5.95 = 7.2, each
        /// fired once through _currentChainNotch. Trauma is added in the windows 1.25–1.4 and
        /// 7.2–7.45 at 40 × 29 × dt = 1160 × dt per frame. That is about 19.3 at dt = 1/60, so the
        /// total per window barely depends on frame rate.
        /// </summary>
        private void UpdateTransition2A(float dt)
        {
            var t = TimeInState;
            var p = 1.25f + 5.95f;
            
            if (t >= 1.25f && _currentChainNotch < 0)
            {
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_big");
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                _currentChainNotch = 0;
            }
            else if (t >= p && _currentChainNotch < 1)
            {
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_big");
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                _currentChainNotch = 1;
            }

            if (t > 1.25f && t < 1.4f)
            {
                Globals.Game.Camera.AddTrauma(40 * 29f * dt);
            }
            else if (t > p && t < p + 0.25f)
            {
                Globals.Game.Camera.AddTrauma(40 * 29f * dt);
            }
        }
        
        private void UpdateTransition2B(float dt)
        {
        }
        
        private void UpdateTransition2C(float dt)
        {
        }
        
        private void UpdateTransition2D(float dt)
        {
        }
        
        /// <summary>
        /// Six chain drops (r = 6), each 1.2 long, span t = 1.2 to 8.4. normalized = t / 1.2 − 1
        /// gives the drop index i and the fraction k within it; at t = 3.0, normalized = 1.5, so i
        /// = 1 and k = 0.5. A cue plays when i passes _currentChainNotch, so once per drop. Light
        /// trauma of 28 × dt is added only early in a drop (k &lt; 0.35) while the bounce-eased
        /// value is above 0.8.
        /// </summary>
        private void UpdatePrePhase2(float dt)
        {
            // Called every frame, but SetMusicParameterValue sends only on a change.
            SetMusicParameterValue(1);
            var t = TimeInState;
            var r = 6;

            if (t >= 1.2f && t < 1.2f + 1.2f * r)
            {
                var normalized = (t / 1.2f - 1f);
                var i = MathF.Floor(normalized);
                var k = normalized - i;
                var tn = k.BounceOut();

                if ((int)i > _currentChainNotch)
                {
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_big");
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                    _currentChainNotch = (int)i;
                }
                
                if (k < 0.35f && tn > 0.8f)
                {
                    Globals.Game.Camera.AddTrauma(40 * 0.7f * dt);
                }
            }
        }
        
        private void UpdatePhase2(float dt)
        {
            SetMusicParameterValue(2);
        }
        
        /// <summary>
        /// The five steps fire at cumulative times 0.6, 1.8, 3.3, 4.8 and 5.5. Each step raises
        /// _deathSequence, so at most one step runs per frame; a long frame delays the later steps
        /// to following frames instead of skipping them. Heavy trauma (1160 × dt) is added in three
        /// windows, 1.85–2.0, 3.05–3.2 and 6.05–6.2, each starting 1.25 after the start of step 1,
        /// 2 or 4.
        /// </summary>
        private void UpdateTransition3(float dt)
        {
            SetMusicParameterValue(3);
            var time = TimeInState;

            void Step1()
            {
                // The index comes straight from an int message, so it is range-checked here. An
                // out-of-range index skips the explosion but still shakes, plays the rumble and
                // advances the sequence.
                if (_lastHitWeakSpot < _weakSpots.Count && _lastHitWeakSpot >= 0)
                {
                    VisualExplosionHelper.DoExplosion(
                        _weakSpots[_lastHitWeakSpot].Entity.Position + new Vector3(0, 8, 24), 32, 16, 1,
                        makeLight: false, spawnSparkParticles: false, lightColor: Vector3.One);
                }
                VfxPlayer.PlayScreenShake(0.15f, 0.15f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                _deathSequence++;
            }

            void Step2()
            {
                // Every weak spot except the last one hit is set to state 4 and exploded. The
                // shake and both sounds play once per such spot, so with n spots they repeat n − 1
                // times in the same frame (n times if the index is out of range).
                for (int i = 0; i < _weakSpots.Count; i++)
                {
                    if(i == _lastHitWeakSpot) continue;
                    var weakSpot = _weakSpots[i];
                    weakSpot.State             = 4;
                    VisualExplosionHelper.DoExplosion(
                        weakSpot.Entity.Position + new Vector3(0, 8, 24), 32, 16, 1,
                        makeLight: false, spawnSparkParticles: false, lightColor: Vector3.One);
                    VfxPlayer.PlayScreenShake(0.15f, 0.25f);
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_big");
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_death");
                }
                _deathSequence++;
            }

            void Step3()
            {
                foreach (var bar in _shoulders)
                {
                    VisualExplosionHelper.DoExplosion(
                        bar.Entity.Position + new Vector3(0, 8, 8), 32, 16, 1,
                        makeLight: false, spawnSparkParticles: false, lightColor: Vector3.One);
                }
                VfxPlayer.PlayScreenShake(0.30f, 0.2f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_big");
                _deathSequence++;
            }

            void Step4()
            {
                // Step4 still shakes and plays its sounds when no boss chain was found.
                if (_bossChain is { } bossChain)
                {
                    VisualExplosionHelper.DoExplosion(
                        bossChain.Entity.Position + new Vector3(0, 8, 8), 32, 16, 1,
                        makeLight: false, spawnSparkParticles: false, lightColor: Vector3.One);
                }
                
                VfxPlayer.PlayScreenShake(0.30f, 0.2f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_death_chain_break");
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_cave_rumble");
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_chain_end");
                _deathSequence++;
            }

            void Step5()
            {
                VfxPlayer.PlayScreenShake(0.25f, 0.5f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Talos/talos_crash");
                _deathSequence++;
            }

            switch (_deathSequence)
            {
                case 0 when time >= 0.6f:
                    Step1();
                    break;
                case 1 when time >= 0.6f + 1.2f:
                    Step2();
                    break;
                case 2 when time >= 0.6f + 1.2f + 1.5f:
                    Step3();
                    break;
                case 3 when time >= 0.6f + 1.2f + 1.5f + 1.5f:
                    Step4();
                    break;
                case 4 when time >= 0.6f + 1.2f + 1.5f + 1.5f + 0.7f:
                    Step5();
                    break;
            }

            if (time > 1.25f + 0.6f && time < 1.4f + 0.6f)
            {
                Globals.Game.Camera.AddTrauma(40 * 29 * dt);
            }
            else if (time > 1.25f + 0.6f + 1.2f && time < 1.4f + 0.6f + 1.2f)
            {
                Globals.Game.Camera.AddTrauma(40 * 29 * dt);
            }
            else if (time > 1.25f + 0.6f + 1.2f + 1.5f + 1.5f && time < 1.4f + 0.6f + 1.2f + 1.5f + 1.5f)
            {
                Globals.Game.Camera.AddTrauma(40 * 29 * dt);
            }
        }
        
        private void UpdateDead(float dt)
        {
            SetMusicParameterValue(3);
            // After 9 time units in the dead state, the entrance is made passable again.
            if (TimeInState > 9 && EntranceBlockEntity != null)
            {
                EntranceBlockEntity.NoEntityCollision = true;
            }
        }

        /// <summary>
        /// Draws three layers at one anchor: back chains, then body, then front chains. The anchor
        /// is the arena rectangle's horizontal centre at its Y and at height 64, shifted by (24,
        /// −1, −286) and by BaseOffset. The body uses frame 1 in states 4, 6 and 10 and frame 0
        /// otherwise. The ±0.05 Y nudges keep the chain layers from sharing the body's exact Y.
        /// </summary>
        public override void BeforeRender()
        {
            void Draw(SpriteSheet spriteSheet, Vector3 position, int frame)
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
            var arenaArea = RectangleF.CreateFrom(
                new Vector2(704, 720-160), 
                new Vector2(1072, 720+35));

            var pos = new Vector3(arenaArea.X + arenaArea.Width* 0.5f, arenaArea.Y, 64);
            pos += new Vector3(24, -1, -286);//Offset to body for consistency     
            pos += BaseOffset;
            
            int frame = 0;
            
            if (State is 4 or 6 or 10)
            {
                frame = 1;
            }

            Draw(BackChainsSprite, pos + new Vector3(0, -0.05f, 224), 0);
            Draw(BodySprite, pos + new Vector3(0, 0, 0), frame);
            Draw(ChainsSprite, pos + new Vector3(-16, 0.05f, 224), 0);
        }
        
        /// <summary>
        /// Only int messages are handled, taken as the index of the weak spot hit last; any other
        /// message is ignored.
        /// </summary>
        public override void ReceiveEntityControllerMessage(object message)
        {
            if (message is int weakspotId)
            {
                _lastHitWeakSpot = weakspotId;
            }
        }
        
        /// <summary>
        /// Skips the FMOD call when the value matches the last one sent, so the per-frame calls
        /// from the update methods cost nothing after the first.
        /// </summary>
        private void SetMusicParameterValue(int value)
        {
            if(value == _musicParameterValue) return;
            _musicParameterValue  = value;
            MusicSoundSystem.SetBossMusicFMODParameter(new FmodParameter("Transition", _musicParameterValue));
        }
    }
}
