/*
 * Drives the client-side look of a boss body with two arms. EntityInitialize builds three
 * animation state machines (body, right arm, left arm) from one animation set.
 * ReceiveEntityAnimationMessage switches them by byte id through AnimationMap; Update advances
 * them and adds camera shake, rumble sounds and falling-rock particles keyed to the body's state
 * name, and while "squeeze" runs, UpdateSqueeze pulls the player and particles. BeforeRender
 * places the body by state, draws the machines and draws hand shadows. ExplodeArms runs a timed
 * death sequence that hides sprite parts and spawns explosions. The spell-cast subscription made
 * in EntityInitialize is undone in OnRemove, so the two must stay paired.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using System;
using System.Collections.Generic;
using System.Text;

namespace Calratec.Entities.Controllers.Other.Cyclops
{
    public class CyclopsBodyController : AbstractController
    {
        /// <summary>
        /// Shadow drawn under a hand in BeforeRender while that arm is in "raise_arm" or
        /// "slam_arm"; only frame 0 is used.
        /// </summary>
        private static readonly SpriteSheet HandShadowSprite = Content.SpriteSheet("media/sprites/boss/cyclops/cyclops_hand_shadow_168", 168, 168);
        /// <summary>
        /// Seconds accumulated by UpdateSqueeze; it feeds the 0 to 10 second ramp of the squeeze
        /// force.
        /// </summary>
        private float _squeezeTimer;

        /// <summary>
        /// Maps byte ids from ReceiveEntityAnimationMessage to a state name and the machine to set:
        /// body ids 0-6 and 64-71, right arm 7-10, left arm 11-14. Both arms reuse the same state
        /// names. Every name here must exist in the matching state list built in EntityInitialize.
        /// "death" has no id; only ExplodeArms sets it.
        /// </summary>
        private static readonly Dictionary<byte, (string?, AnimationStateMachine)> AnimationMap =
            new()
            {
                { 0, ("body_idle", AnimationStateMachine.Body) },
                { 1, ("stun", AnimationStateMachine.Body) },
                { 2, ("squeeze", AnimationStateMachine.Body) },
                { 64, ("prepare_squeeze", AnimationStateMachine.Body) },
                { 3, ("shoot_laser", AnimationStateMachine.Body) },
                { 4, ("recover_laser", AnimationStateMachine.Body) },
                { 5, ("recover", AnimationStateMachine.Body) },
                { 6, ("hidden_body", AnimationStateMachine.Body) },
                { 65, ("hidden", AnimationStateMachine.Body) },
                { 66, ("emerge", AnimationStateMachine.Body) },
                { 67, ("in_hole", AnimationStateMachine.Body) },
                { 68, ("hide", AnimationStateMachine.Body) },
                { 69, ("emerge_2", AnimationStateMachine.Body) },
                { 70, ("in_hole_shout", AnimationStateMachine.Body) },
                { 71, ("hidden_shake", AnimationStateMachine.Body) },
                { 7, ("arm_idle", AnimationStateMachine.RightArm) },
                { 8, ("hidden_arm", AnimationStateMachine.RightArm) },
                { 9, ("raise_arm", AnimationStateMachine.RightArm) },
                { 10, ("slam_arm", AnimationStateMachine.RightArm) },
                { 11, ("arm_idle", AnimationStateMachine.LeftArm) },
                { 12, ("hidden_arm", AnimationStateMachine.LeftArm) },
                { 13, ("raise_arm", AnimationStateMachine.LeftArm) },
                { 14, ("slam_arm", AnimationStateMachine.LeftArm) }
            };

        /// <summary>
        /// All three machines are built from the same animation set. The body is drawn first, then
        /// the left arm, then the right arm.
        /// </summary>
        private EntitySpacAnimationStateMachine _bodyAnimationStateMachine;
        private EntitySpacAnimationStateMachine _rightArmAnimationStateMachine;
        private EntitySpacAnimationStateMachine _leftArmAnimationStateMachine;
        /// <summary>
        /// Target length in seconds of the looping squeeze. Update sets the squeeze TimeScale to
        /// base duration divided by this value; for example, a base of 2 s and 30 gives about
        /// 0.067, so the animation stretches to 30 s. A value of zero or below skips both the pull
        /// and the rescale.
        /// </summary>
        private float _squeezeTime = 30;
        
        /// <summary>
        /// When set, BeforeRender copies these arm entities' flash and tint colors onto the arm
        /// rendering args. When null, the arm keeps its previous colors.
        /// </summary>
        public CyclopsArmController? LeftArm;
        public CyclopsArmController? RightArm;

        public override void EntityInitialize()
        {
            Entity.TerrainStepHeight = -300;
            Entity.IsAllowedInPits = true;
            var cyclopsAnimations = SpacDataBase.GetSpacOrCrash("cyclops_animations");
            // "squeeze" loops so it keeps playing while Update stretches it, and "recover" plays
            // at 0.8 speed. "death" is listed for ExplodeArms even though no message id reaches
            // it.
            _bodyAnimationStateMachine = new EntitySpacAnimationStateMachine(cyclopsAnimations,
                [
                    new State("body_idle"),
                    new State("stun"),
                    new State("prepare_squeeze"),
                    new State("squeeze", loop: true),
                    new State("shoot_laser"),
                    new State("recover_laser"),
                    new State("recover", timeScale: 0.8f),
                    new State("hidden_body"),
                    new State("hidden_shake"),
                    new State("emerge"),
                    new State("hidden"),
                    new State("in_hole"),
                    new State("hide"),
                    new State("emerge_2"),
                    new State("in_hole_shout"),
                    new State("death")
                ], []);
                // The body starts in "hidden", so BeforeRender places it at the hidden offset
                // until the first message arrives.
                _bodyAnimationStateMachine.SetState("hidden");

            _rightArmAnimationStateMachine = new EntitySpacAnimationStateMachine(cyclopsAnimations,
                [
                    new State("arm_idle"),
                    new State("hidden_arm"),
                    new State("raise_arm"),
                    new State("slam_arm")
                ], []);
            _rightArmAnimationStateMachine.SetState("hidden_arm");
            _leftArmAnimationStateMachine = new EntitySpacAnimationStateMachine(cyclopsAnimations,
                [
                    new State("arm_idle"),
                    new State("hidden_arm"),
                    new State("raise_arm"),
                    new State("slam_arm")
                ], []);
            _leftArmAnimationStateMachine.SetState("hidden_arm");
            
            Entity.UsesSpac = true;
            
            // The body is raised 64 on Y here, the same risen offset that BeforeRender restores in
            // its default branch.
            _bodyAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _bodyAnimationStateMachine.Args.Flip = false;
            _bodyAnimationStateMachine.Args.HorizontalAndVertical3DPlane = true;
            _bodyAnimationStateMachine.Args.DrawOffScreen = true;
            _bodyAnimationStateMachine.Args.Offset = new Vector3(0,64,0);
            // The arm args are assigned from the body's args only after the body is fully
            // configured. The arm-specific fields are set afterwards so the assignment can't
            // overwrite them. Only the right arm gets Flip, which mirrors it against the left.
            _rightArmAnimationStateMachine.Args = _bodyAnimationStateMachine.Args;
            _rightArmAnimationStateMachine.Args.DrawOffScreen = true;
            _rightArmAnimationStateMachine.Args.UseEntityColors = false;
            _rightArmAnimationStateMachine.Args.Flip = true;
            _leftArmAnimationStateMachine.Args = _bodyAnimationStateMachine.Args;
            _leftArmAnimationStateMachine.Args.DrawOffScreen = true;
            _leftArmAnimationStateMachine.Args.UseEntityColors = false;

            _rightArmAnimationStateMachine.Args.DepthOffset = 16f;
            _leftArmAnimationStateMachine.Args.DepthOffset = 16f;
            
            // OnRemove unsubscribes the same method group from the same event name; if either side
            // changes, the handler can outlive the entity.
            Globals.Game.ClientEventBusManager.SubscribeUnsubscribable<SpellCastingContext>("received-spell-cast",OnReceivedSpellCast);
        }

        /// <summary>
        /// Matches spell ids exactly, including the ":0"/":1" suffix; any other id is ignored. Only
        /// "cyclops_eye_attack:1" does more than play a sound: it also jolts InHoleOffset and
        /// spawns one rock burst.
        /// </summary>
        private void OnReceivedSpellCast(SpellCastingContext context)
        {
            var id = context.Spell.Id;
            if (id == "cyclops_eye_attack:0")
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_lazerballs_normal", 1, 1);
            }
            else if (id == "cyclops_eye_attack_arrow:0")
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_lazerballs_normal_single", 1, 1);
            }
            else if (id == "cyclops_eye_attack:1")
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_lazerballs_enraged", 1, 1);
                var random = Globals.ParticleRandom;
                // Random jolt of up to ±2 on X and ±1 on Z. Update shrinks it by 0.96 each call,
                // and BeforeRender adds it to the body only in "in_hole".
                InHoleOffset = new Vector3(random.NextFloat(-2, 2), 0, random.NextFloat(-1, 1));
                // Picks a point in a disc of radius 160: x is spread·160, and y is capped at
                // sqrt(1 − spread²)·160, so x² + y² ≤ 160². For example, spread 0.6 gives x = 96
                // and y up to 128. With NextSingle in [0,1), y is never negative.
                float spread = random.NextFloat(-1, 1);
                float y = random.NextSingle() * MathF.Sqrt(1 - spread * spread) * 160;
                float x = spread * 160;
                
                
                // The local y goes into the Z component; Y is fixed 64 above the entity, with a
                // small jitter scaled by 2.
                FallingRockProjectileController.SpawnParticlesHorizontallyDownwards(Entity.Position + new Vector3(
                    x,
                    64,
                    y) + random.NextVector3() * 2, 2);
            }
            else if (id == "cyclops_eye_attack_arrow:1")
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_lazerballs_normal_single", 1, 1);
            }
        }

        /// <summary>
        /// Unknown ids return silently. A body change resets ShakeTimer and PlayedShakeSound, so
        /// the timed shake, emerge and rumble effects start over for the new state. Arm changes
        /// leave both untouched.
        /// </summary>
        public override void ReceiveEntityAnimationMessage(byte animation)
        {
            if (!AnimationMap.TryGetValue(animation, out (string name, AnimationStateMachine machine) animationTuple))
            {
                return;
            }
                
            switch (animationTuple.machine)
            {
                case AnimationStateMachine.Body:
                    PlayedShakeSound = false;
                    ShakeTimer = 0;
                    _bodyAnimationStateMachine.SetState(animationTuple.name);
                    break;
                case AnimationStateMachine.RightArm:
                    _rightArmAnimationStateMachine.SetState(animationTuple.name);
                    break;
                case AnimationStateMachine.LeftArm:
                    _leftArmAnimationStateMachine.SetState(animationTuple.name);
                    break;
                default:
                    // The map only uses the three enum values, so this branch is reached only if a
                    // new value is added to the enum without a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Nothing in this class sets it. When it is true, Update returns at once, and
        /// BeforeRender's default branch keeps whatever body offset ExplodeArms last wrote.
        /// </summary>
        public bool Dead = false;
        /// <summary>
        /// Chooses which arm ExplodeArms blows up first: when true, the left curve and its parts
        /// come first.
        /// </summary>
        public bool LeftArmDied = false;
        /// <summary>
        /// Counts death explosions across both arms. Each call where the count is a multiple of 10
        /// uses the alternate DoExplosion flag set.
        /// </summary>
        public int DeathExplosionCounter;
        /// <summary>
        /// Seconds since the last body message. It is advanced only in "hidden_shake" and "emerge".
        /// </summary>
        public float ShakeTimer = 0f;
        /// <summary>
        /// Limits the rumble to one play per shake window; it is cleared in the gaps between
        /// windows and on every body message.
        /// </summary>
        public bool PlayedShakeSound = false;
        /// <summary>
        /// Small jitter added to the body in "in_hole"; it is set by the enraged eye attack and
        /// decays in Update.
        /// </summary>
        public Vector3 InHoleOffset;
        public override void Update(GameTime gameTime)
        {
            if (Dead)
            {
                return;
            }
            // The squeeze check runs before the machines advance this frame, so it sees last
            // frame's state.
            if (_bodyAnimationStateMachine.CurrentState.StateName == "squeeze")
            {
                if (_squeezeTime > 0)
                {
                    UpdateSqueeze();
                    // Recomputed every frame, so a SetupSqueeze call during the squeeze takes
                    // effect at once.
                    _bodyAnimationStateMachine.CurrentState.TimeScale = _bodyAnimationStateMachine.CurrentState.GetBaseDuration() / _squeezeTime;
                }
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "hidden_shake")
            {
                ShakeTimer += Entity.Fdt;

                int particles = 0;
                // A 4-second timeline with four windows: 0 to 0.48 s, 1.2 to 1.8 s, 2.4 to 2.8 s
                // and 3.2 to about 4 s. Trauma rises 0.25/0.5/0.75/1 and particle counts rise
                // 1/2/3/8 from window to window. BeforeRender uses the same windows for its
                // jitter.
                var progress = ShakeTimer / 4f;
                if (progress > 0 && progress < 0.12f)
                {
                    Globals.Game.Camera.AddTrauma(0.25);
                    particles = 1;
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1, 1);
                    }
                }
                else if (progress > 0.3f && progress < 0.45f)
                {
                    Globals.Game.Camera.AddTrauma(0.5);
                    particles = 2;
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1, 1);
                    }
                }
                else if (progress > 0.6f && progress < 0.7f)
                {
                    Globals.Game.Camera.AddTrauma(0.75);
                    particles = 3;
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1, 1);
                    }
                }
                else if (progress > 0.8f && progress < 0.999f)
                {
                    Globals.Game.Camera.AddTrauma(1);
                    particles = 8;
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1, 1);
                    }
                }
                else
                {
                    // Any time outside a window, including past 4 s, clears the flag, which lets
                    // the next window play its rumble once.
                    PlayedShakeSound = false;
                }

                // Particles are spawned in calls of 3, then one call for the remainder. For
                // example, 8 gives two calls of 3 and one of 2, while 1 skips the loop and makes a
                // single call of 1.
                if (particles > 0)
                {
                    var random = Globals.ParticleRandom;

                    int i = 0;
                    for (; i < particles / 3; i++)
                    {
                        float spread = random.NextFloat(-1,1);
                        float y = random.NextSingle() * MathF.Sqrt(1 - spread * spread) * 160;
                        float x = spread * 160;
                        
                        FallingRockProjectileController.SpawnParticlesHorizontallyDownwards(Entity.Position + new Vector3(
                            x,
                            64,
                            y) + random.NextVector3() * 2, 3);
                    }

                    int particlesInArray = particles - (i * 3);
                    if (particlesInArray > 0)
                    {
                        
                        float spread = random.NextFloat(-1,1);
                        float y = random.NextSingle() * MathF.Sqrt(1 - spread * spread) * 160;
                        float x = spread * 160;
                        
                        FallingRockProjectileController.SpawnParticlesHorizontallyDownwards(Entity.Position + new Vector3(
                            x,
                            64,
                            y) + random.NextVector3() * 2, particlesInArray);
                    }
                }
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "emerge")
            {
                // For the first 0.2 s after the "emerge" message, five bursts of 3 rock particles
                // are spawned on every frame.
                ShakeTimer += Entity.Fdt;
                if (ShakeTimer < 0.2f)
                {
                    var random = Globals.ParticleRandom;
                    for (int i = 0; i < 5; i++)
                    {
                        float spread = random.NextFloat(-1,1);
                        float y = random.NextSingle() * MathF.Sqrt(1 - spread * spread) * 160;
                        float x = spread * 160;
                        
                        FallingRockProjectileController.SpawnParticlesHorizontallyDownwards(Entity.Position + new Vector3(
                            x,
                            64,
                            y) + random.NextVector3() * 2, 3);
                    }
                }
            }
            
            // Decays once per Update call while not Dead; after 60 calls, the offset is about
            // 0.96⁶⁰ ≈ 0.086 of its start.
            InHoleOffset *= 0.96f;
            
            // The checks below run after this advance, so they see this frame's state and
            // progress.
            _bodyAnimationStateMachine.Update(Entity, Entity.Fdt);
            _rightArmAnimationStateMachine.Update(Entity, Entity.Fdt);
            _leftArmAnimationStateMachine.Update(Entity, Entity.Fdt);
            
            
            if (_bodyAnimationStateMachine.CurrentState.StateName == "hide")
            {
                // QuadIn squares its input, so the 0.9 threshold is crossed only once the remapped
                // progress passes about 0.949. The strict "< 1" excludes the final value.
                var progress = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress().From0To1Between(0.15f,0.8f).QuadIn();
                if (progress > 0.9f && progress < 1f)
                {
                    Globals.Game.Camera.AddTrauma(1);
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1, 1);
                    }
                }
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "in_hole_shout")
            {
                // Here the threshold 0.8 needs a remapped progress of about 0.894. The rumble
                // plays at half volume.
                var progress = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress().From0To1Between(0.15f,0.4f).QuadIn();
                if (progress > 0.8f && progress < 1f)
                {
                    Globals.Game.Camera.AddTrauma(1);
                    if (!PlayedShakeSound)
                    {
                        PlayedShakeSound = true;
                        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 0.5f, 1);
                    }
                }
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "shoot_laser")
            {
                var progress = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress().From0To1Between(0.15f,0.4f).QuadIn();
                // The laser adds lighter trauma and has no sound, so it doesn't touch
                // PlayedShakeSound.
                if (progress is > 0.8f and < 1f)
                {
                    Globals.Game.Camera.AddTrauma(0.33f);
                }
            }
        }

        /// <summary>
        /// Copies the arm entities' colors, picks the body offset from its state, draws the body,
        /// left arm and right arm, then draws any hand shadows on top.
        /// </summary>
        public override void BeforeRender()
        {
            if (LeftArm != null)
            {
                _leftArmAnimationStateMachine.Args.FlashColor = LeftArm.Entity.FlashColor;
                _leftArmAnimationStateMachine.Args.TintColor = LeftArm.Entity.Color.ToVector4();
            }

            if (RightArm != null)
            {
                _rightArmAnimationStateMachine.Args.FlashColor = RightArm.Entity.FlashColor;
                _rightArmAnimationStateMachine.Args.TintColor = RightArm.Entity.Color.ToVector4();
            }

            if (_bodyAnimationStateMachine.CurrentState.StateName == "hidden")
            {
                // The hidden offset is (0,0,−128) + (0,−24,−24) = (0,−24,−152); the same value
                // recurs in the branches below.
                _bodyAnimationStateMachine.Args.Offset = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "hidden_shake")
            {
                var hiddenOffset = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                // The jitter radius grows inside each window and is 0 between windows. For
                // example, progress 0.1 gives 1.5 and progress 0.9 gives 9.2. The circle point is
                // applied on X and Z.
                var progress = ShakeTimer / 4f;
                float offset = 0;
                if (progress > 0 && progress < 0.12f)
                {
                    offset = 1f + (progress * 5);
                }
                else if (progress > 0.3f && progress < 0.45f)
                {
                    offset = 2f + (progress * 6);
                }
                else if (progress > 0.6f && progress < 0.7f)
                {
                    offset = 2f + (progress * 7);
                }
                else if (progress > 0.8f && progress < 0.999f)
                {
                    offset = 2f + (progress * 8);
                }
                _bodyAnimationStateMachine.Args.Offset = hiddenOffset + (Globals.ParticleRandom.NextPointInCircleBiased() * offset).ToVector3Xz();
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "emerge")
            {

                // Moves the body along a quadratic curve from the hidden offset through control
                // (0,16,32) to the risen (0,64,0). The eased progress starts only after 15% of the
                // animation.
                var hiddenPosition = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                var quadControl = new Vector3(0, 16, 32);
                var risenPosition = new Vector3(0, 64, 0);
                var t = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress()
                    .From0To1Between(0.15f, 0.8f).QuadIn();
                _bodyAnimationStateMachine.Args.Offset = CandideMathHelper.QuadraticInterpolation(hiddenPosition, quadControl, risenPosition, t);
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "emerge_2")
            {

                // Follows the same path as "emerge".
                var hiddenPosition = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                var quadControl = new Vector3(0, 16, 32);
                var risenPosition = new Vector3(0, 64, 0);
                var t = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress()
                    .From0To1Between(0.15f, 0.8f).QuadIn();
                _bodyAnimationStateMachine.Args.Offset = CandideMathHelper.QuadraticInterpolation(hiddenPosition, quadControl, risenPosition, t);
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "hide")
            {
                var hiddenPosition = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                var quadControl = new Vector3(0, 0, 16);
                var risenPosition = new Vector3(0, 64, 0);
                var t = _bodyAnimationStateMachine.CurrentState.GetAnimationProgress()
                    .From0To1Between(0.15f, 0.8f).QuadIn();
                // Feeding 1 − t runs the curve from risen back to hidden. The lower control point
                // (0,0,16) gives a different path than emerging.
                _bodyAnimationStateMachine.Args.Offset = CandideMathHelper.QuadraticInterpolation(hiddenPosition, quadControl, risenPosition, 1 - t);
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "in_hole")
            {
                var position = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                // InHoleOffset is added only in this state; "in_hole_shout" below uses the bare
                // hidden offset.
                _bodyAnimationStateMachine.Args.Offset = position + InHoleOffset;
            }
            else if (_bodyAnimationStateMachine.CurrentState.StateName == "in_hole_shout")
            {
                var position = new Vector3(0, 0f, -128) + new Vector3(0, -24, -24);
                _bodyAnimationStateMachine.Args.Offset = position;
            }
            else if (!Dead)
            {
                _bodyAnimationStateMachine.Args.Offset = new Vector3(0, 64, 0);
            }
            _bodyAnimationStateMachine.Draw(Entity);
            _leftArmAnimationStateMachine.Draw(Entity);
            _rightArmAnimationStateMachine.Draw(Entity);
            
            
            // Shadow alpha uses cubic easing: it rises from 0 to 0.4 while raising and falls back
            // to 0 while slamming. The left shadow sits at X −97 and the right at +97, mirrored
            // with flip.
            if (_leftArmAnimationStateMachine.CurrentState.StateName == "raise_arm")
            {
                var value = (_leftArmAnimationStateMachine.CurrentState.GetAnimationProgress())
                    .CubeIn().InterpolateBetween(0, 0.4f);
                DeferredRenderer.DrawHorizontalSprite(HandShadowSprite, 0, Entity.Position + new Vector3(-97, 144, 0),
                    new Vector4(1, 1, 1, value));
            }
            else if (_leftArmAnimationStateMachine.CurrentState.StateName == "slam_arm")
            {
                var value = (_leftArmAnimationStateMachine.CurrentState.GetAnimationProgress())
                    .CubeIn().InterpolateBetween(0.4f, 0f);
                DeferredRenderer.DrawHorizontalSprite(HandShadowSprite, 0, Entity.Position + new Vector3(-97, 144, 0),
                    new Vector4(1, 1, 1, value));
            }

            if (_rightArmAnimationStateMachine.CurrentState.StateName == "raise_arm")
            {
                var value = (_rightArmAnimationStateMachine.CurrentState.GetAnimationProgress())
                    .CubeIn().InterpolateBetween(0, 0.4f);
                DeferredRenderer.DrawHorizontalSprite(HandShadowSprite, 0, Entity.Position + new Vector3(97, 144, 0),
                    new Vector4(1, 1, 1, value), flip: true);
            }
            else if (_rightArmAnimationStateMachine.CurrentState.StateName == "slam_arm")
            {
                var value = (_rightArmAnimationStateMachine.CurrentState.GetAnimationProgress())
                    .CubeIn().InterpolateBetween(0.4f, 0f);
                DeferredRenderer.DrawHorizontalSprite(HandShadowSprite, 0, Entity.Position + new Vector3(97, 144, 0),
                    new Vector4(1, 1, 1, value), flip: true);
            }
        }

        /// <summary>
        /// Undoes the subscription from EntityInitialize.
        /// </summary>
        public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
        {
            Globals.Game.ClientEventBusManager.Unsubscribe<SpellCastingContext>("received-spell-cast", OnReceivedSpellCast);
        }

        /// <summary>
        /// Only stores the duration; Update applies it while the body is in "squeeze".
        /// </summary>
        public void SetupSqueeze(float squeezeTime)
        {
            _squeezeTime = squeezeTime;
        }
        /// <summary>
        /// The force ramps up over 10 s of accumulated squeeze time, eased in and out. The player
        /// is pushed along +Y only while PositionY &lt; 560. The push runs from 1800 at Y 560 to
        /// 3800 at Y 430, times progress, times the frame delta, and is added to VelocityY.
        /// </summary>
        public void UpdateSqueeze()
        {
            var delta = Entity.Fdt;
            _squeezeTimer += delta;
            var progress = _squeezeTimer.From0To1Between(0, 10).QuadInOut();
            var player = Globals.Game.Player;

            if (!player.Removed && player.PositionY < 560)
            {
                var power = ((player.PositionY.From0To1Between(560, 430).InterpolateBetween(1800, 3800)) * progress);
                player.VelocityY += power * delta;
            }
            // Scans active particle slots up to HighestActive and affects only those with both the
            // Velocity and Collision flags.
            for (var i = 0; i < ParticleSystem.HighestActive; i++)
            {
                var mask = ParticleSystem.Mask[i];
                if (mask.HasFlags(ParticleMasks.Velocity | ParticleMasks.Collision))
                {
                    var pos = ParticleSystem.Position[i].Vector;
                    // Per particle and per frame, the cutoff falls at a random height between 560
                    // and 624.
                    if(pos.Y >= (560 + Globals.ParticleRandom.NextSingle() * 64)) {
                        continue;
                    }
                    // The base force runs from 180 to 380 over Y 560 to 430, times 3.5 (so 630 to
                    // 1330), times progress. It is also scaled by Z: full at Z 0 and none at Z 1.
                    var power = ( (pos.Y.From0To1Between(560, 430).InterpolateBetween(180, 380) * 3.5f) *
                                 progress) * pos.Z.From1To0Between(0, 1);
                    ParticleSystem.Velocity[i].Vector.Y += power * delta;
                }
            }
            
        }


        /// <summary>
        /// Called repeatedly with a rising deathTimer. Up to 1.5 s, the first arm explodes; from
        /// 1.5 to 3 s, the second arm explodes on the same schedule. From 3 to 4.65 s, all arm
        /// parts stay hidden; from 4.65 to 5.45 s, the body switches to "death"; after that, part 7
        /// is hidden too.
        /// </summary>
        public void ExplodeArms(float deathTimer, float explosionTimer)
        {
            // The first call installs one skin for each tag the part map can return. All of them
            // share one empty sprite-sheet dictionary and start with HideBase false, so everything
            // stays visible until HidePart.
            var skins = _bodyAnimationStateMachine.Skins;
            if (skins == null)
            {
                var spriteSheets = new Dictionary<string, SpriteSheet>();
                skins = new SpacSkins
                {
                    Skins =
                    {
                        { 8, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 15, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 1, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 14, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 4, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 5, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                        { 0, [new SpacSkin() { HideBase = false, SpriteSheets = spriteSheets }] },
                    }
                };
                _bodyAnimationStateMachine.Skins = skins;
            }

            // Control points for the two arm curves, read from the current frame's sprites: the
            // left curve from tags 14, 5 and 15, the right curve from tags 1, 4 and 8. A point
            // stays at zero if its tag is missing from the frame.
            var arm1Left0 = Vector3.Zero;
            var arm1Left1 = Vector3.Zero;
            var arm1Left3 = Vector3.Zero;
            var arm1Right0 = Vector3.Zero;
            var arm1Right1 = Vector3.Zero;
            var arm1Right3 = Vector3.Zero;

            // Arm 1 is the left curve when LeftArmDied is true and the right curve otherwise;
            // GetArm2Position picks the opposite one.
            Vector3 GetArm1Position(float t) {
                return LeftArmDied
                    ? CandideMathHelper.QuadraticInterpolation(arm1Left0, arm1Left1, arm1Left3, t)
                    : CandideMathHelper.QuadraticInterpolation(arm1Right0, arm1Right1, arm1Right3, t);
            }
            Vector3 GetArm2Position(float t) {
                return !LeftArmDied
                    ? CandideMathHelper.QuadraticInterpolation(arm1Left0, arm1Left1, arm1Left3, t)
                    : CandideMathHelper.QuadraticInterpolation(arm1Right0, arm1Right1, arm1Right3, t);
            }
            
            // Parts 1-3 belong to the first arm, parts 4-6 to the second and part 7 to tag 0; any
            // other part maps to 15. For example, with LeftArmDied true, part 1 gives tag 15 and
            // part 4 gives tag 8.
            int GetSpacTagForArmPart(int part) {
                return LeftArmDied ? part switch
                {
                    1 => 15,
                    2 => 5,
                    3 => 14,

                    4 => 8,
                    5 => 4,
                    6 => 1,

                    7 => 0,
                    _ => 15
                } : part switch
                {
                    4 => 15,
                    5 => 5,
                    6 => 14,

                    1 => 8,
                    2 => 4,
                    3 => 1,

                    7 => 0,
                    _ => 15
                };
            }
            // Replaces the skin entry but keeps its sprite sheets. The indexing requires the skins
            // to hold every tag the part map can return, with at least one skin each.
            void HidePart(int part) {
                var tag = GetSpacTagForArmPart(part);
                skins.Skins[tag][0] = new SpacSkin() { HideBase = true, SpriteSheets = skins.Skins[tag][0].SpriteSheets };
            }
            void ShowPart(int part) {
                var tag = GetSpacTagForArmPart(part);
                skins.Skins[tag][0] = new SpacSkin() { HideBase = false, SpriteSheets = skins.Skins[tag][0].SpriteSheets };
            }

            var state = _bodyAnimationStateMachine.CurrentState;
            
            var frame = state.GetCurrentFrame();
            var sprites = frame.Sprites;
            
            // get arm data
            {
                // Sprite positions use the body offset left by the previous call, because the
                // offset is reset only after this loop.
                for (int m = 0; m < sprites.Length; m++)
                {
                    var spacSprite = sprites[m];
                    int tag = spacSprite.Tag;

                    // This first switch only filters out tags other than 1, 14, 4, 5, 8 and 15.
                    // Its values are replaced by the second switch, which sets the angle
                    // multiplier (1, 3 or 10) used to build the normal.
                    var scale = tag switch
                    {
                        1 => 1f,
                        14 => 1f,
                        4 => 2,
                        5 => 2,
                        8 => 3f,
                        15 => 3f,
                        _ => 0f,
                    };
                    if (scale == 0)
                    {
                        continue;
                    }

                    scale = tag switch
                    {
                        1 => 1f,
                        14 => 1f,
                        4 => 3f,
                        5 => 3f,
                        8 => 10f,
                        15 => 10f,
                        _ => 0f,
                    };
                
                    // The normal is the sprite angle times the multiplier plus π/2. The direction
                    // is its perpendicular, with its sign set by the sprite's Flip. The jitter is
                    // up to ±16 along the normal and −19.2 to 44.8 along the direction, applied to
                    // X and Y only.
                    var pos = Entity.Position + _bodyAnimationStateMachine.Args.Offset + spacSprite.Offset.ToVector3Xy();
                    var normal = (spacSprite.Angle * scale + MathHelper.PiOver2).AngleToVector();
                    var dir = normal.ToNormalDirection() * (spacSprite.Flip ? 1 : -1);

                    var randomRotation =
                        normal * Globals.ParticleRandom.NextFloat(-1f, 1f) * 16 +
                        dir * Globals.ParticleRandom.NextFloat(-0.6f, 1.4f) * 32;
                    pos.X += randomRotation.X;
                    pos.Y += randomRotation.Y;

                    // Start points (tags 14 and 1) are shifted ±24 on X and −32 on Y. End points
                    // (tags 15 and 8) are pushed 70 along the normal.
                    if (tag == 14)
                    {
                        arm1Left0 = pos + new Vector3(24, -32, 0);
                    } else if (tag == 5)
                    {
                        arm1Left1 = pos;
                    } else if (tag == 15)
                    {
                        arm1Left3 = pos + (normal * 70).ToVector3Xy();
                    } else if (tag == 1)
                    {
                        arm1Right0 = pos + new Vector3(-24, -32, 0);
                    } else if (tag == 4)
                    {
                        arm1Right1 = pos;
                    } else if (tag == 8)
                    {
                        arm1Right3 = pos + (normal * 70).ToVector3Xy();
                    }
                }

                // root

                _bodyAnimationStateMachine.Args.Offset = new Vector3(0,64,0);
                
                // The shake grows from 0 as the square of deathTimer mapped over 0 to 5.5 s, times
                // 3, and stops after 4.7 s.
                if (deathTimer < 4.7f)
                {
                    _bodyAnimationStateMachine.Args.Offset.X += Globals.ParticleRandom.NextFloat(-1f, 1f) * deathTimer.From0To1Between(0,5.5f).QuadIn() * 3f;
                    _bodyAnimationStateMachine.Args.Offset.Y += Globals.ParticleRandom.NextFloat(-1f, 1f) * deathTimer.From0To1Between(0,5.5f).QuadIn() * 3f;
                }
            }

            if (deathTimer < 1.5f)
            {
                // t = cos(2·deathTimer + 0.25) drops from about 0.97 at the start to about −0.28
                // at 0.8 s, when the explosions stop. The blast point therefore moves from near
                // the curve's far end back toward its start.
                float t = MathF.Cos((deathTimer * 2) + 0.25f) * 1f;
                var arm1Position = GetArm1Position(t);
                // Parts are shown before 0.4 s, then hidden one by one at 0.4, 0.6 and 0.85 s.
                // Hidden parts stay hidden because skin entries persist between calls; after 0.97
                // s, nothing changes.
                if (deathTimer < 0.4f)
                {
                    ShowPart(1);
                    ShowPart(2);
                    ShowPart(3);
                    ShowPart(4);
                    ShowPart(5);
                    ShowPart(6);
                    ShowPart(7);
                } 
                else if (deathTimer < 0.6f)
                {
                    HidePart(1);
                }
                else if (deathTimer < 0.85f)
                {
                    HidePart(2);
                }
                else if (deathTimer < 0.97f)
                {
                    HidePart(3);
                }
                if (deathTimer < 0.8f)
                {
                    // Explosions and rock particles fire on every call until 0.8 s into each arm's
                    // phase.
                    if ((DeathExplosionCounter % 10) == 0 )
                    {
                        VisualExplosionHelper.DoExplosion(arm1Position, 32, 16, 1, true, false, true, true, true);
                    }
                    else
                    {
                        VisualExplosionHelper.DoExplosion(arm1Position, 32, 16, 1, false, false, true, false, true);
                    }
                    DeathExplosionCounter++;
                    FallingRockProjectileController.SpawnParticles(arm1Position, 4);
                }

            }
            else if (deathTimer < 3f)
            {
                // Rebasing lets the second arm reuse the first arm's 0 to 1.5 s schedule.
                // Re-hiding parts 1-3 keeps the first arm hidden even if a phase-1 step was
                // skipped.
                deathTimer -= 1.5f;
                
                float t = MathF.Cos((deathTimer * 2) + 0.25f) * 1f;
                var arm2Position = GetArm2Position(t);
                if (deathTimer < 0.4f)
                {
                    HidePart(1);
                    HidePart(2);
                    HidePart(3);
                    ShowPart(4);
                    ShowPart(5);
                    ShowPart(6);
                }
                else if (deathTimer < 0.6f)
                {
                    HidePart(4);
                }
                else if (deathTimer < 0.85f)
                {
                    HidePart(5);
                }
                else if (deathTimer < 0.97f)
                {
                    HidePart(6);
                }

                if (deathTimer < 0.8f)
                {
                    if ((DeathExplosionCounter % 10) == 0 )
                    {
                        VisualExplosionHelper.DoExplosion(arm2Position, 32, 16, 1, true, false, true, true, true);
                    }
                    else
                    {
                        VisualExplosionHelper.DoExplosion(arm2Position, 32, 16, 1, false, false, true, false, true);
                    }
                    DeathExplosionCounter++;
                    FallingRockProjectileController.SpawnParticles(arm2Position, 4);
                }
                // The body stays at Z 0 until 0.85 s into this phase (2.35 s overall) and then
                // sinks with a quartic ease to −64 at 3 s.
                _bodyAnimationStateMachine.Args.Offset.Z = deathTimer.From0To1Between(0.85f, 1.5f).QuartIn() * (-64);
            }
            else if (deathTimer < 4.65f)
            {
                HidePart(1);
                HidePart(2);
                HidePart(3);
                HidePart(4);
                HidePart(5);
                HidePart(6);
                _bodyAnimationStateMachine.Args.Offset.Z = -64;
            }
            else if (deathTimer < 5.45f)
            {
                _bodyAnimationStateMachine.Args.Offset.Z = -64;
                // The check keeps the "death" state from being restarted on every call.
                if (_bodyAnimationStateMachine.CurrentState.StateName != "death")
                {
                    _bodyAnimationStateMachine.SetState("death");
                }
            }
            else
            {
                _bodyAnimationStateMachine.Args.Offset.Z = -64;
                // Tag 0 is hidden last, after the death animation has had 0.8 s.
                HidePart(7);
            }
        }
        
        public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
        {
            // Returns no tooltip text and no color.
            return (string.Empty, null);
        }

        /// <summary>
        /// Selects which machine a byte id in AnimationMap drives.
        /// </summary>
        private enum AnimationStateMachine
        {
            Body, RightArm, LeftArm
        }

    }
}
