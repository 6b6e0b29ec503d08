/*
 * Keeps a pool of up to 50000 particles as parallel component arrays indexed by particle id, with
 * one ParticleMasks value per slot that marks which components are live; None marks a free slot.
 * Spawn helpers claim a slot through NewParticle and then fill in components and mask flags.
 * ApplyUpdateSystems runs once per frame: it ages every particle, expires the ones past their life
 * and recomputes the active index range, then runs each system in a fixed order over indices below
 * HighestActive. Each system filters on its mask flags and mostly steps by the particle's own Fdt.
 * Helpers such as ApplyExplosion, Suck and SuckAndBlow change velocities directly between updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Calratec.Database;
using Calratec.Particles;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Tiled;
using Calratec.World;
using DorleZa.Shared.Graphics;
using Calratec.Sound;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Graphics
{
    public static class ParticleSystem
    {
        /// <summary>
        /// Size of every component array, set once in the static constructor, so valid particle ids
        /// run from 0 to 49999.
        /// </summary>
        public static readonly int MaxParticleCount;

        /// <summary>
        /// One past the highest slot seen live in the last lifetime pass of ApplyUpdateSystems.
        /// Every per-system loop stops below it, so a particle spawned at a higher index during a
        /// frame is not visited by later systems until the next update.
        /// </summary>
        public static int HighestActive;
        /// <summary>
        /// Upper bound of the lifetime pass. NewParticle raises it to any slot it hands out, and
        /// ApplyUpdateSystems lowers it to HighestActive - 1 after each pass, which gives -1 when
        /// nothing is live.
        /// </summary>
        public static int HighestActiveMaxPossible;

        /// <summary>
        /// Index i in each array belongs to particle i, and a component only means something while
        /// its flag is set in Mask[i]. Removing a particle leaves these values in place until the
        /// slot is reused.
        /// </summary>
        public static readonly General[] General;
        public static readonly ParticleMasks[] Mask;
        public static readonly Position[] Position;
        public static readonly Velocity[] Velocity;
        public static readonly Drawable[] Drawable;
        public static readonly ParticleAnimation[] Animation;
        public static readonly Fade[] Fade;
        public static readonly AccelerationComponent[] Acceleration;
        public static readonly HslDrift[] HslDrift;
        public static readonly LightSourceComponent[] LightSourceComponent;
        public static readonly Friction[] Friction;
        public static readonly Collision[] Collision;
        public static readonly Gravity[] Gravity;
        public static readonly MeshTransformComponent[] MeshTransform;
        public static readonly TemperatureComponent[] Temperature;
        public static readonly CoinComponent[] Coin;
        public static readonly RollComponent[] Roll;
        public static readonly FloatyComponent[] Floaty;

        /// <summary>
        /// Global multiplier on the frame delta in ApplyUpdateSystems; each particle's own
        /// General.TimeScale is applied on top of it.
        /// </summary>
        public static float TimeScale = 1f;
        /// <summary>
        /// When true, ApplyUpdateSystems returns at once, so nothing ages, moves or expires;
        /// ApplyExplosion, Suck and SuckAndBlow still change velocities.
        /// </summary>
        public static bool Paused = false;

        /// <summary>
        /// Counts unpaused updates. CheckCollisionWithFloor adds the particle index to it so that
        /// forced floor refreshes every 300 frames fall on different frames for different
        /// particles.
        /// </summary>
        private static int _frameCount = 0;

        /// <summary>
        /// Measures CheckCollisions so that it can stop once it has used its share of the frame.
        /// </summary>
        private static readonly Stopwatch Stopwatch = new Stopwatch();

        /// <summary>
        /// Buffer of moving entities that ApplyPushable reuses each update; it is cleared first, so
        /// no entity carries over between frames.
        /// </summary>
        private static readonly List<EntityWrapper> PushableMovingEntitiesList = new List<EntityWrapper>();

        /// <summary>
        /// A single shape is passed to every particle terrain test in CheckCollisions, so all
        /// particles collide with the same size.
        /// </summary>
        public static readonly CollisionCircle ParticleCollision = new CollisionCircle(4)
        {
            Height3D = 4f
        };

        /// <summary>
        /// Allocates every component array at full size up front; no array is resized later.
        /// </summary>
        static ParticleSystem()
        {
            MaxParticleCount = 50000;

            General = new General[MaxParticleCount];
            Mask = new ParticleMasks[MaxParticleCount];
            Position = new Position[MaxParticleCount];
            Velocity = new Velocity[MaxParticleCount];
            Drawable = new Drawable[MaxParticleCount];
            Animation = new ParticleAnimation[MaxParticleCount];
            Fade = new Fade[MaxParticleCount];
            Acceleration = new AccelerationComponent[MaxParticleCount];
            HslDrift = new HslDrift[MaxParticleCount];
            LightSourceComponent = new LightSourceComponent[MaxParticleCount];
            Friction = new Friction[MaxParticleCount];
            Collision = new Collision[MaxParticleCount];
            Gravity = new Gravity[MaxParticleCount];
            MeshTransform = new MeshTransformComponent[MaxParticleCount];
            Temperature = new TemperatureComponent[MaxParticleCount];
            Coin = new CoinComponent[MaxParticleCount];
            Roll = new RollComponent[MaxParticleCount];
            Floaty = new FloatyComponent[MaxParticleCount];
        }

        /// <summary>
        /// Scans from index 0 for the first slot whose Mask is None, resets its General to a
        /// 120-second life with time scale 1 (TimeLived back to zero), and widens
        /// HighestActiveMaxPossible to cover it. Mask stays None, so the caller must set it; until
        /// then the next call returns the same slot. If every slot is taken, the loop ends and 0 is
        /// returned.
        /// </summary>
        public static int NewParticle()
        {
            for (int i = 0; i < MaxParticleCount; i++)
            {
                if (Mask[i] == ParticleMasks.None)
                {
                    General[i] = new General
                    {
                        MaxLifeLength = 2 * 60,
                        TimeScale = 1
                    };

                    if (HighestActiveMaxPossible < i)
                    {
                        HighestActiveMaxPossible = i;
                    }

                    return i;
                }
            }
            return 0;
        }

        public static int CopyParticle(int source)
        {
            // Only the mask, position, velocity, drawable and animation are taken from source.
            // General keeps NewParticle's defaults, so the copy starts with zero time lived and a
            // 120-second life.
            int particle = NewParticle();
            if (particle == -1) return -1;

            // Copy everything from source to new
            Mask[particle] = Mask[source];
            Position[particle] = Position[source];
            Velocity[particle] = Velocity[source];
            Drawable[particle] = Drawable[source];
            Animation[particle] = Animation[source];

            // Restarts the copied frame animation so the new particle plays from its first frame.
            Animation[particle].FrameAnimation.Restart();

            return particle;
        }

        public static void RemoveParticle(int id)
        {
            // Clearing the mask is all that removal does: every system skips None slots, and
            // NewParticle may hand the slot out again. The range bounds shrink on the next
            // ApplyUpdateSystems.
            Mask[id] = ParticleMasks.None;
        }

        public static void FreeSpace(int space)
        {
            // Collects every live particle with its time lived, sorts oldest first, then removes
            // the first `space` of them. For space 3 the counter goes to 2, 1 and 0 with one
            // removal each, then -1 stops the loop; space 0 removes nothing.
            List<Tuple<int, float>> list = new();

            for (int i = 0; i < MaxParticleCount; i++)
            {
                if (Mask[i] != ParticleMasks.None)
                {
                    list.Add(new Tuple<int, float>(i, General[i].TimeLived));
                }
            }

            // Compares y to x, so the order is descending by TimeLived.
            list.Sort((x, y) => y.Item2.CompareTo(x.Item2));

            foreach (var i in list)
            {
                if ((space -= 1) < 0)
                {
                    break;
                }

                RemoveParticle(i.Item1);
            }
        }

        public static void RemoveAll()
        {
            // Walks the whole array instead of the active range, so slots above HighestActive are
            // cleared too.
            for (int i = 0; i < MaxParticleCount; i++)
            {
                if (Mask[i] != ParticleMasks.None)
                {
                    RemoveParticle(i);
                }
            }
        }

        /// <summary>
        /// Shifts every particle that has the Position flag by the same offset, scanning the whole
        /// array rather than the active range.
        /// </summary>
        public static void MoveAll(Vector3 offset)
        {
            for (int i = 0; i < MaxParticleCount; i++)
            {
                if (Mask[i].HasFlags(ParticleMasks.Position))
                {
                    Position[i].Vector += offset;
                }
            }
        }

        /// <summary>
        /// Pushes velocity-flagged particles away from position, with strength falling off by
        /// squared distance. With radius 10 and strength 100, a particle 5 away gets 100 * (1 -
        /// 25/100) = 75. A particle whose Z velocity is exactly 0, which CheckCollisionWithFloor
        /// leaves on landed particles, gets three times that plus 32 upward.
        /// </summary>
        public static void ApplyExplosion(Vector3 position, float radius, float strength)
        {
            float rSqr = radius * radius;

            for (int i = 0; i < MaxParticleCount; i++)
            {

                if (!Mask[i].HasFlags(ParticleMasks.Velocity))
                {
                    continue;
                }

                Vector3 diff = Position[i].Vector - position;
                float distanceSqr = diff.LengthSquared();

                // A particle almost exactly at the centre has no usable direction, so it gets a
                // random one scaled by strength plus the same upward 32.
                if (distanceSqr <= 0.001f)
                {
                    Vector3 randomDir = DorleZa.Shared.Helpers.RandomHelper.NextVector3(Globals.ParticleRandom);
                    Velocity[i].Vector += randomDir * strength;
                    Velocity[i].Vector.Z += 32;
                    continue;
                }

                if (distanceSqr < rSqr)
                {
                    // Dividing diff by its length gives a unit direction; the near-zero case above
                    // keeps this division away from zero.
                    float distance = MathF.Sqrt(distanceSqr);
                    Vector3 dir = diff / distance;

                    float falloff = strength * (1f - (distanceSqr / rSqr));
                    falloff = Math.Max(falloff, 0f);

                    if (Velocity[i].Vector.Z == 0)
                    {
                        falloff *= 3;
                        Velocity[i].Vector.Z += 32;
                    }

                    Vector3 impulse = dir * falloff;
                    Velocity[i].Vector += impulse;
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DistanceFromFloor(int i)
        {
            // Height above the floor sampled by CheckCollisionWithFloor. FloorHeight is cached, so
            // this can lag until the next refresh; a negative value means the particle is below
            // the floor.
            return Position[i].Vector.Z - Collision[i].FloorHeight;
        }

        /// <summary>
        /// Spawns one particle per character, spaced 6 units along X and raised 16 on Y and Z from
        /// position, each rising at 10 on Z while drifting -1 on Y. Each character picks the sprite
        /// frame at its offset from '0', so "42" uses frames 4 and 2 of the Score sprite. Returns
        /// the last character's id, or -1 for an empty string.
        /// </summary>
        public static int NewFloatText(string text, Vector3 position, float time, Color color)
        {
            int id = -1;
            for (int i = 0; i < text.Length; i++)
            {
                id = NewParticle();
                {
                    Mask[id] = ParticleMasks.Velocity
                               | ParticleMasks.Drawable
                               | ParticleMasks.Fade;
                    // Life length and FadeTime both take time, so each character fades across its
                    // whole life.
                    General[id].MaxLifeLength = time;

                    Position[id].Vector = position + Vector3.UnitX * i * 6 + new Vector3(0, 16, 16);
                    Position[id].Angle = 0;
                    Velocity[id].Vector = Vector3.UnitZ * 10 - Vector3.UnitY * 1;

                    Drawable[id] = new Drawable
                    {
                        Emissiveness = 0,
                        FlipAlongX = false,
                        Offset = Vector3.Zero,
                        Color = Vector4.One,
                        Frame = text[i] - '0',
                        SortOffset = 100,
                        Sprite = ParticleSprites.Score,
                        Vertical = true
                    };


                    Fade[id] = new Fade
                    {
                        Type = Calratec.Graphics.Fade.FadeType.FadeOverTime,
                        FadeTime = time
                    };

                    General[id].TimeScale = 1;
                }
            }

            return id;
        }

        /// <summary>
        /// Spawns a white animated blob carrying a light of the given color. AddHslDrift reads
        /// Drawable.Color, so the color must be set before that call.
        /// </summary>
        public static int NewBlobSpin(Vector3 position, Vector3 velocity, Vector3 color)
        {

            int id = NewParticle();

            Mask[id] = ParticleMasks.Animated
                       | ParticleMasks.Fade
                       | ParticleMasks.Acceleration
                       | ParticleMasks.Lightsource;
            General[id].MaxLifeLength = 1.5f;

            Position[id].Vector = position;
            Position[id].Angle = 0;
            Velocity[id].Vector = velocity;
            // NextDouble lies in [0, 1), so X and Y each gain a random push between -3 and 3.
            Velocity[id].Vector.X += (float)(Globals.ParticleRandom.NextDouble() - 0.5f) * 6;
            Velocity[id].Vector.Y += (float)(Globals.ParticleRandom.NextDouble() - 0.5f) * 6;

            Drawable[id].Sprite = ParticleSprites.Blobspin;
            Drawable[id].Color = Vector4.One;
            Drawable[id].SortOffset = 5;

            Fade[id].FadeTime = 3;

            Animation[id].FrameAnimation = ParticleSprites.BlobspinAnim;
            // Starts each blob at a random frame, so blobs spawned together do not animate in
            // step.
            Animation[id].FrameAnimation.RandomIndex(Globals.ParticleRandom);
            // For a random value in 0..1 this gives an animation speed between 0.9 and 1.1; the
            // lifetime scale below spreads from 0.8 to 1.2 in the same way.
            Animation[id].TimeScale = 1f + (RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.2f; ;

            // Constant downward pull; ApplyAcceleration adds it to velocity each update because
            // the Acceleration flag is set.
            Acceleration[id].Acceleration = new Vector3(0, 0, -8);


            General[id].TimeScale = 1f + (RandomHelper.NextFloat(Globals.ParticleRandom) - 0.5f) * 0.4f;
            // Seeds the drift from the white color set above; the next three lines then override
            // lightness, saturation and hue, so the drift starts from those values instead.
            AddHslDrift(id, 0.09375f, 0, 1 / 8f);

            HslDrift[id].L = 0.4f;
            HslDrift[id].S = 0.9f;
            HslDrift[id].H -= 0.02f;

            LightSourceComponent[id].Radius = 0.01f;
            LightSourceComponent[id].Color = color;

            return id;
        }

        /// <summary>
        /// Forwards every argument to the overload below with a zero render offset.
        /// </summary>
        public static int NewFrameAnimationParticle(
            Vector3 position, FrameAnimation frameAnimation, SpriteSheet spriteSheet, Color color,
            float angle = 0, float lifelength = 1, float timeScale = 1, bool loopAnimation = true,
            float sortOffset = 8, bool vertical = false, float depthOffset = 0, bool mirrorY = false)
        {
            return NewFrameAnimationParticle(position,
                frameAnimation,
                spriteSheet,
                color,
                Vector3.Zero,
                angle,
                lifelength,
                timeScale,
                loopAnimation,
                sortOffset,
                vertical,
                depthOffset, mirrorY);
        }

        /// <summary>
        /// A lifelength of 0 or less takes the animation's full length, so a one-shot effect lives
        /// for one play-through. depthOffset is added to both Y and Z. The mask is only Animated,
        /// so the particle is not moved, faded or collided.
        /// </summary>
        public static int NewFrameAnimationParticle(
            Vector3 position, FrameAnimation frameAnimation,
            SpriteSheet spriteSheet, Color color,
            Vector3 renderOffset,
            float angle = 0, float lifelength = 1, float timeScale = 1, bool loopAnimation = true,
            float sortOffset = 8, bool vertical = false,
            float depthOffset = 0, bool mirrorY = false)
        {
            if (lifelength <= 0) lifelength = (float)frameAnimation.TimeLength();
            int id = NewParticle();
            {
                Mask[id] = ParticleMasks.Animated;
                General[id].MaxLifeLength = lifelength;

                Position[id] = new Position
                {
                    Vector = position + new Vector3(0f, depthOffset, depthOffset),
                    Angle = angle
                };

                Drawable[id] = new Drawable
                {
                    Sprite = spriteSheet,
                    Color = color.ToVector4(),

                    FlipAlongX = mirrorY,
                    Offset = renderOffset,
                    SortOffset = sortOffset,
                    Vertical = vertical,
                };

                // RemoveOnFinish is false, so life length alone decides removal, even for a
                // non-looping animation.
                frameAnimation.Loop = loopAnimation;

                Animation[id] = new ParticleAnimation()
                {
                    AnimateBasedOnMovement = false,
                    FrameAnimation = frameAnimation,
                    RemoveOnFinish = false, TimeScale = timeScale
                };
            }

            return id;
        }

        /// <summary>
        /// Returns id unchanged so it can wrap a spawn call, e.g.
        /// MirrorDrawable(NewFrameAnimationParticle(...), true).
        /// </summary>
        public static int MirrorDrawable(int id, bool mirror)
        {
            Drawable[id].FlipAlongX = mirror;
            return id;
        }

        /// <summary>
        /// Copies the template's components into a fresh slot, replacing NewParticle's General
        /// defaults with the template's. Position, velocity, acceleration and mesh transform are
        /// reset to defaults for callers such as SpawnParticle to fill in.
        /// </summary>
        public static int NewParticleFromData(ParticleData particle)
        {
            int particleId = NewParticle();

            Mask[particleId] = particle.Mask;
            General[particleId] = particle.General;
            Drawable[particleId] = particle.Drawable;
            Animation[particleId] = particle.Animation;
            Fade[particleId] = particle.Fade;
            HslDrift[particleId] = particle.HslDrift;
            LightSourceComponent[particleId] = particle.LightSourceComponent;
            Friction[particleId] = particle.Friction;
            Collision[particleId] = particle.Collision;
            Gravity[particleId] = particle.Gravity;
            Temperature[particleId] = particle.Temperature;
            Temperature[particleId].StartTemperature = particle.Temperature.StartTemperature;
            Coin[particleId] = particle.Coin;

            Velocity[particleId] = new Velocity();
            Acceleration[particleId] = new AccelerationComponent();
            MeshTransform[particleId] = new MeshTransformComponent();
            Position[particleId] = new Position();

            Roll[particleId] = particle.Roll;

            return particleId;
        }


        /// <summary>
        /// Spawns a template at rest, with zero velocity, acceleration and angular acceleration.
        /// </summary>
        public static int SpawnParticle(ParticleData particle, Vector3 position,
            float angle = 0, float lifelength = 1,
            float timeScale = 1, float animationTimeScale = 1, bool mirrorY = false)
        {

            return SpawnParticle(particle, position, Vector3.Zero, Vector3.Zero, 0, angle, lifelength, timeScale,
                animationTimeScale, mirrorY);
        }

        /// <summary>
        /// The arguments always replace the template's life length, time scale, mirroring and
        /// animation speed, so leaving lifelength at its default gives a one-second life whatever
        /// the template says. Whether the particle actually moves or accelerates still depends on
        /// the template's mask flags.
        /// </summary>
        public static int SpawnParticle(ParticleData particle, Vector3 position,
            Vector3 velocity,
            Vector3 acceleration,
            float accelerationAngle,
            float angle = 0, float lifelength = 1,
            float timeScale = 1, float animationTimeScale = 1, bool mirrorY = false)
        {
            int id = NewParticleFromData(particle);

            General[id].MaxLifeLength = lifelength;
            General[id].TimeScale = timeScale;
            Drawable[id].FlipAlongX = mirrorY;
            Animation[id].TimeScale = animationTimeScale;

            Position[id] = new Position
            {
                Angle = angle,
                Vector = position
            };

            Velocity[id] = new Velocity
            {
                Vector = velocity
            };

            Acceleration[id] = new AccelerationComponent
            {
                Acceleration = acceleration,
                AngleAcc = accelerationAngle
            };

            return id;
        }

        /// <summary>
        /// Sets the flag and seeds H, S and L from the current Drawable color, so that color must
        /// already be set. The drift rates are per second of the particle's Fdt and are applied in
        /// ApplyHslDrift.
        /// </summary>
        public static void AddHslDrift(int id, float hDrift, float sDrift, float lDrift)
        {
            Mask[id].SetFlag(ParticleMasks.Hsldrift);
            ColorHelper.Rgb2Hsl(Drawable[id].Color, out float h, out float s, out float l);
            HslDrift[id].H = h;
            HslDrift[id].S = s;
            HslDrift[id].L = l;
            HslDrift[id].HDrift = hDrift;
            HslDrift[id].SDrift = sDrift;
            HslDrift[id].LDrift = lDrift;
        }

        public static void ApplyUpdateSystems(GameTime gameTime)
        {
            if (Paused)
                return;

            _frameCount++;

            // Global delta for this frame: elapsed seconds times TimeScale.
            float fdt = (float) gameTime.ElapsedGameTime.TotalSeconds;

            fdt *= TimeScale;

            // Rebuilds the live range. HighestActive ends one past the last slot seen live in this
            // pass, including a slot that expires during it.
            HighestActive = 0;

            for (int i = 0; i <= HighestActiveMaxPossible; i++)
            {
                if (Mask[i] == ParticleMasks.None)
                    continue;

                HighestActive = i + 1;

                // Each particle's Fdt is the frame delta times its own TimeScale. Systems below
                // step by Fdt, so a particle with TimeScale 0.5 ages and moves at half speed.
                General[i].Fdt = fdt * General[i].TimeScale;

                General[i].TimeLived += General[i].Fdt;
                // A particle expires once TimeLived passes MaxLifeLength; NewParticle's default of
                // 120 lasts 120 scaled seconds.
                if (General[i].TimeLived > General[i].MaxLifeLength)
                {
                    RemoveParticle(i);
                }
            }

            // Shrinks the scan bound for the next frame; NewParticle raises it again whenever it
            // hands out a higher slot.
            HighestActiveMaxPossible = HighestActive - 1;


            // The order matters. Gravity and pushing set velocity before CheckCollisions tests the
            // next step, and Move then applies it. Off-screen removal and floor snapping correct
            // the new positions, and roll and friction then read the fresh floor distance.
            // Acceleration added after Move only shows up in the next frame's movement.
            ApplyGravity(fdt);
            ApplyPushable(fdt);
            CheckCollisions(fdt);
            Move(fdt);
            RemoveOutsideScreen();
            CheckCollisionWithFloor(fdt);
            UpdateRoll(fdt);
            ApplyFriction(fdt);
            UpdateAnimation();
            ApplyAcceleration(fdt);
            ApplyHslDrift(fdt);
            UpdateTemperature(fdt);
            UpdateCoin(fdt);
            UpdateFloaty(fdt);
        }

        public static void SpeedUpFadeOfParticles(float targetMaxLife)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (Mask[i] == ParticleMasks.None)
                {
                    continue;
                }

                float maxLife = General[i].MaxLifeLength;

                if (maxLife < targetMaxLife)
                {
                    continue;
                }

                ref float timeLived = ref General[i].TimeLived;

                if (timeLived >= maxLife - targetMaxLife)
                {
                    continue;
                }

                timeLived = maxLife - targetMaxLife;
            }
        }

        /// <summary>
        /// Moving entities shove grounded particles that have the Pushable, Velocity and Collision
        /// flags.
        /// </summary>
        public static void ApplyPushable(float dt)
        {
            PushableMovingEntitiesList.Clear();
            EntitySystem entitySystem = WorldHandler.GetEntitySystem();

            for (int j = 0; j < entitySystem.HighestActive; j++)
            {
                // Entity slots with a mask of zero or less are skipped as not live.
                if (entitySystem.Mask[j] <= 0)
                    continue;

                // Entities moving slower than 1 unit per second horizontally do not push.
                if (entitySystem.General[j].Velocity.ToVector2().LengthSquared() < 1f)
                {
                    continue;
                }

                PushableMovingEntitiesList.Add(entitySystem.General[j].Wrapper);
            }

            if (PushableMovingEntitiesList.Count == 0)
                return;

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity | ParticleMasks.Pushable | ParticleMasks.Collision))
                    continue;

                // Only particles resting within 0.01 of their floor are pushed.
                if (DistanceFromFloor(i) > 0.01f)
                    continue;


                foreach (var entity in PushableMovingEntitiesList)
                {
                    // The entity must be within 4 units in height of the particle.
                    if (Math.Abs(Position[i].Vector.Z - entity.Position.Z) >= 4)
                    {
                        continue;
                    }

                    Vector2 entityPosition = entity.Position2;
                    Vector2 diff = (Position[i].Vector.ToVector2() - entityPosition);
                    float distance = diff.LengthSquared();
                    // This is a squared distance, so only entities within 10 units horizontally
                    // act. One exactly on top is skipped because it gives no direction.
                    if (distance >= 100 || distance <= 0.00001f)
                        continue;


                    // The squared distance is floored at 9 (3 units). diff / distSq * 100 has
                    // length 100 / distance, and dividing by dt cancels the dt above, so the
                    // result is five times that. At 5 units the particle gets velocity 100 away
                    // from the entity; at 2 units the floor gives 2 / 9 * 100 * 5, about 111.
                    distance = Math.Max(distance, 3 * 3);
                    diff /= distance;
                    diff *= 10 * 10;
                    Vector3 targetPosition = Position[i].Vector + diff.ToVector3Xy() * dt * 5;
                    Vector3 targetVelocity = (targetPosition - Position[i].Vector);
                    targetVelocity /= dt;

                    // X and Y are overwritten rather than added to, so when several entities are
                    // in range the last one in the list decides; Z is kept.
                    Velocity[i].Vector.X = targetVelocity.X;
                    Velocity[i].Vector.Y = targetVelocity.Y;
                }
            }
        }

        /// <summary>
        /// Checks each moving, colliding particle's next horizontal step against terrain through
        /// WorldHandler, within a time budget.
        /// </summary>
        public static void CheckCollisions(float dt)
        {
            Stopwatch.Restart();
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity | ParticleMasks.Collision))
                    continue;

                // The budget is 8% of the frame: about 1.33 ms at 60 fps. ElapsedMilliseconds
                // counts whole milliseconds, so the loop stops once 2 ms have passed, and
                // particles at higher indices go unchecked that frame.
                if (Stopwatch.ElapsedMilliseconds > dt * 1000 * 0.08f)
                {
                    break;
                }


                // Particles slower than 0.5 units per second are not tested.
                if (Velocity[i].Vector.LengthSquared() < 0.25f) continue;

                // Next XY position using the particle's own Fdt, the same step that Move applies
                // later.
                var targetPosition = (Position[i].Vector + Velocity[i].Vector * General[i].Fdt).ToVector2();

                // Takes X and Y by reinterpreting the start of the Vector3 as a Vector2 rather
                // than building a new vector.
                Vector2 pos = Unsafe.As<Vector3, Vector2>(ref Position[i].Vector);
                WorldHandler.CheckParticlesVsTerrainCollision(ref pos, ref Velocity[i].Vector, targetPosition,
                    Position[i].Vector.Z,
                    0,
                    ParticleCollision);
            }

            Stopwatch.Stop();
        }

        /// <summary>
        /// Keeps each colliding particle's cached floor height current, snaps particles that fell
        /// below it, and settles or bounces them.
        /// </summary>
        public static void CheckCollisionWithFloor(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity | ParticleMasks.Collision))
                    continue;

                // Floor height is sampled again when the particle has moved more than 1 unit since
                // the last sample, or when (_frameCount + i) is a multiple of 300, so every
                // particle refreshes at least every 300 frames, at staggered times.
                if (Vector3.DistanceSquared(Position[i].Vector, Collision[i].OldPosition) > 1 ||
                    (_frameCount + i) % 300 == 0)
                {
                    Collision[i].OldPosition = Position[i].Vector;
                    int addZ = 4;
                    // The probe starts 4 above the particle, or 16 when it falls faster than 300,
                    // so a fast fall that moved further this frame is sampled from higher up.
                    if (Velocity[i].Vector.Z < -300) addZ = 16;
                    Collision[i].FloorHeight =
                        WorldHandler.HeightAtPoint(new Vector2(Position[i].Vector.X, Position[i].Vector.Y),
                            Position[i].Vector.Z + addZ);
                }

                if (DistanceFromFloor(i) < 0)
                {
                    Position[i].Vector.Z = Collision[i].FloorHeight;
                    // Below the floor the particle is snapped onto it. A vertical speed under 16,
                    // or a total speed under 4 (squared 16), ends the bounce; otherwise Z velocity
                    // reverses scaled by Bounciness, so -100 with 0.5 becomes 50.
                    if (Math.Abs(Velocity[i].Vector.Z) < 16 || Velocity[i].Vector.LengthSquared() < 16)
                    {
                        Velocity[i].Vector.Z = 0;
                    }
                    else
                    {
                        Velocity[i].Vector.Z *= -Collision[i].Bounciness;
                    }


                    // A particle with a CollisionParticleId is replaced on first floor contact by
                    // a particle from that template at the same spot, spawned with SpawnParticle's
                    // defaults: at rest, with a one-second life.
                    if (Collision[i].CollisionParticleId != null)
                    {
                        SpawnParticle(ParticleDataBase.GetParticleData(Collision[i].CollisionParticleId),
                            Position[i].Vector);
                        RemoveParticle(i);
                    }
                }
            }
        }

        /// <summary>
        /// Integrates position from velocity using each particle's Fdt; the dt argument is not
        /// used.
        /// </summary>
        public static void Move(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity))
                    continue;

                Position[i].Vector += Velocity[i].Vector * General[i].Fdt;
            }
        }

        /// <summary>
        /// Removes friction * dt units of speed per update, capped at the whole velocity so it
        /// never reverses. This uses the frame dt, not Fdt, so a particle's TimeScale does not
        /// change its friction.
        /// </summary>
        public static void ApplyFriction(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity | ParticleMasks.Friction))
                    continue;

                if (Mask[i].HasFlags(ParticleMasks.Collision))
                {
                    Vector2 velocity = Velocity[i].Vector.ToVector2();
                    float velocityLength = velocity.Length();

                    if (velocityLength <= 0.01f)
                    {
                        Velocity[i].Vector.X = 0;
                        Velocity[i].Vector.Y = 0;
                    }
                    else
                    {
                        // Ground friction applies within 0.5 of the floor, air friction above
                        // that.
                        bool inAir = DistanceFromFloor(i) > 0.5f;
                        float frictionValue = !inAir ? Friction[i].GroundFriction : Friction[i].AirFriction;

                        // Example: ground friction 200 at dt 1/60 removes about 3.33 units; at
                        // speed 50 that is a fraction of 0.0667, leaving about 46.7.
                        frictionValue *= dt;
                        frictionValue /= velocityLength;
                        frictionValue = Math.Clamp(frictionValue, 0, 1);

                        Vector2 friction = velocity * frictionValue;

                        Velocity[i].Vector.X -= friction.X;
                        Velocity[i].Vector.Y -= friction.Y;

                        // A grounded particle whose friction fraction reached 0.98 or more also
                        // loses its Z velocity, so it stays at rest on the floor.
                        if (!inAir && frictionValue >= 0.98f)
                        {
                            Velocity[i].Vector.Z = 0;
                        }
                    }
                }
                else
                {
                    // Particles without the Collision flag lose speed on all three axes using
                    // AirFriction only, but below 0.01 only X and Y are zeroed.
                    Vector3 velocity = Velocity[i].Vector;
                    float velocityLength = velocity.Length();

                    if (velocityLength <= 0.01f)
                    {
                        Velocity[i].Vector.X = 0;
                        Velocity[i].Vector.Y = 0;
                    }
                    else
                    {
                        float frictionValue = Friction[i].AirFriction;
                        frictionValue *= dt;
                        frictionValue /= velocityLength;
                        frictionValue = Math.Clamp(frictionValue, 0, 1);

                        Vector3 friction = velocity * frictionValue;

                        Velocity[i].Vector -= friction;
                    }
                }
            }
        }

        /// <summary>
        /// Removes particles that drift out of the playable area, using a rule that depends on the
        /// world mode; other modes remove nothing.
        /// </summary>
        public static void RemoveOutsideScreen()
        {
            if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
            {
                TiledMap map = OldInteriorWorldHandler.MainWorld.Map;

                for (int i = 0; i < HighestActive; i++)
                {
                    if (!Mask[i].HasFlags(ParticleMasks.Position))
                        continue;

                    var position = Position[i].Vector;

                    // Map bounds with a 100-unit margin, below -160 in Z, or above
                    // DeferredRenderer.Height.
                    if (position.X < -100 ||
                        position.X > map.PixelWidth + 100 ||
                        position.Y < -100 ||
                        position.Y > map.PixelHeight + 100 ||
                        position.Z < -160 || position.Z > DeferredRenderer.Height)
                    {
                        RemoveParticle(i);
                    }
                }

                return;
            }

            if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
            {
                TiledMap map = InteriorWorldHandler.World.Map;

                for (int i = 0; i < HighestActive; i++)
                {
                    if (!Mask[i].HasFlags(ParticleMasks.Position))
                        continue;

                    var position = Position[i].Vector;

                    if (position.X < -100 ||
                        position.X > map.PixelWidth + 100 ||
                        position.Y < -100 ||
                        position.Y > map.PixelHeight + 100 ||
                        position.Z < -160 || position.Z > DeferredRenderer.Height)
                    {
                        RemoveParticle(i);
                    }
                }
                return;
            }

            if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
            {
                // Exterior worlds have no map bounds here, so particles farther than 640 units
                // horizontally from the camera centre are removed.
                var cameraPos = Globals.Game.Camera.PositionCenter;

                for (int i = 0; i < HighestActive; i++)
                {
                    if (!Mask[i].HasFlags(ParticleMasks.Position))
                        continue;

                    Vector2 particlePos = Position[i].Vector.ToVector2();

                    if (Vector2.DistanceSquared(cameraPos, particlePos) > 640 * 640)
                    {
                        RemoveParticle(i);
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Advances each animated particle's frame animation and removes those set to die when it
        /// finishes.
        /// </summary>
        public static void UpdateAnimation()
        {

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Animated)) continue;

                ref ParticleAnimation animation = ref Animation[i];

                // When the animation is driven by movement, it advances by Fdt times speed: speed
                // 30 at Fdt 1/60 advances 0.5, and a still particle does not animate.
                if (animation.AnimateBasedOnMovement && Mask[i].HasFlags(ParticleMasks.Velocity))
                {
                    animation.FrameAnimation.Update(General[i].Fdt * animation.TimeScale * Velocity[i].Vector.Length());
                }
                else
                {
                    animation.FrameAnimation.Update(General[i].Fdt * animation.TimeScale);
                }

                // Removal waits for DoneAndTimed, so looping or unfinished animations keep the
                // particle alive until its life length runs out.
                if (animation.RemoveOnFinish)
                {
                    if (animation.FrameAnimation.DoneAndTimed())
                    {
                        RemoveParticle(i);
                    }
                }
            }
        }

        /// <summary>
        /// Adds angular acceleration to the angle and linear acceleration to velocity, both scaled
        /// by Fdt; only the Acceleration flag is checked.
        /// </summary>
        public static void ApplyAcceleration(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Acceleration))
                    continue;

                Position[i].Angle += Acceleration[i].AngleAcc * General[i].Fdt;
                Velocity[i].Vector += Acceleration[i].Acceleration * General[i].Fdt;
            }
        }

        public static void ApplyGravity(float dt)
        {

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity | ParticleMasks.Gravity))
                    continue;

                if (Mask[i].HasFlags(ParticleMasks.Collision))
                {
                    // Colliding particles resting within 0.01 of the floor skip gravity, so they
                    // gather no downward speed while they lie still.
                    if (DistanceFromFloor(i) < 0.01f)
                        continue;
                }
                
                // Scaled per particle by GravityScale and by Fdt.
                float gravityAmount = Gravity[i].GravityScale * SharedGlobals.Gravity * General[i].Fdt;

                Velocity[i].Vector.Z -= gravityAmount;
            }
        }

        public static void ApplyHslDrift(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Hsldrift))
                    continue;

                HslDrift[i].H += HslDrift[i].HDrift * General[i].Fdt;
                HslDrift[i].S += HslDrift[i].SDrift * General[i].Fdt;
                HslDrift[i].L += HslDrift[i].LDrift * General[i].Fdt;

                ColorHelper.Hsl2Rgb(ref Drawable[i].Color, HslDrift[i].H, HslDrift[i].S, HslDrift[i].L);
            }
        }

        /// <summary>
        /// Cools each particle toward 300 exponentially, driven by total time lived rather than by
        /// stepping: start 1300 with DecaySpeed 1 gives 300 + 1000 * e^-1, about 668, after one
        /// second.
        /// </summary>
        public static void UpdateTemperature(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Temperature))
                    continue;

                float startTemperature = Temperature[i].StartTemperature;
                int roomTemperature = 300;
                float k = Temperature[i].DecaySpeed;
                float timeLived = General[i].TimeLived;
                float decay = MathF.Exp(-k * timeLived);
                Temperature[i].Temperature = roomTemperature + (startTemperature - roomTemperature) * decay;
            }
        }

        public static void UpdateCoin(float dt)
        {
            EntityWrapper player = Globals.Game.Player;

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Coin))
                    continue;

                var diff = player.Position - Position[i].Vector;
                float distance = diff.LengthSquared();

                // A coin within 8 of its floor and within 24 units of the player is pulled toward
                // the player by 8192 / distSq per update, not scaled by dt. At squared distance
                // 100 that adds 81.92; the floor of 2 caps the pull close in.
                if (Position[i].Vector.Z - Collision[i].FloorHeight < 8 && distance < 24 * 24)
                {
                    Velocity[i].Vector += Vector3.Normalize(diff) * 8 * 1024 / Math.Max(2f, distance);
                }

                // Coins pass the pickup check only within 8 units of the player.
                if (distance > 8 * 8)
                {
                    continue;
                }

                // Removal only clears the mask, so Position and Coin are still valid for the
                // floating text below.
                RemoveParticle(i);
                SoundPlayer.PlayEventOneShot("event:/player/coin_pickup", 0.4f, 0.8f);

                FloatingTextSystem.AddNewFloatText(
                    "Gold",
                    Position[i].Vector.ToScreenSpace(),
                    StyleHelper.YellowText,
                    "coin",
                    Coin[i].Value
                );
            }
        }

        /// <summary>
        /// Turns grounded rolling particles by their X velocity over the roll radius.
        /// </summary>
        private static void UpdateRoll(float dt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Roll))
                    continue;

                if (DistanceFromFloor(i) > 0.5f)
                    continue;


                Vector2 horizontalVelocity = Velocity[i].Vector.ToVector2();
                float radius = Roll[i].RollRadius;
                if (radius < .0001f)
                    radius = .0001f;

                // Only X velocity counts, and the radius is floored at 0.0001 to avoid dividing by
                // zero. vx 10 with radius 5 turns 2 radians per second of Fdt.
                float angularVelocity = horizontalVelocity.X / radius;

                // Berätta ny vinkel
                Position[i].Angle += angularVelocity * General[i].Fdt;
            }
        }

        private static void UpdateFloaty(float fdt)
        {
            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Floaty))
                    continue;

                // Works on the stored component by reference, so the Time, Angle and Distance
                // changes persist.
                ref var data = ref Floaty[i];

                float dt = General[i].Fdt;

                data.Time += dt;
                data.Angle = EffectHelper.FlickerHelper(data.Time,
                    2f, 5f, 0);
                // Distance grows by 1000 per second of Fdt and is never reset here.
                data.Distance += dt * 1000;

                var pos = Position[i].Vector;
                // Steps by the difference between two points at radius Distance, on directions
                // Angle and Angle + 0.05 * dt, in the X/Z plane. The step grows as Distance grows,
                // and Y is left unchanged.
                Vector2 nextPos =
                    pos.ToVector2Xz()
                    + data.Angle.AngleToVector() * data.Distance
                    - (data.Angle + 0.05f * dt).AngleToVector() *
                    data.Distance;

                Position[i].Vector = new Vector3(nextPos.X, pos.Y, nextPos.Y);
                // Overwrites Temperature every update whether or not the Temperature flag is set.
                // UpdateTemperature runs earlier, so this value wins for particles that have both
                // flags.
                Temperature[i].Temperature = EffectHelper.FlickerHelper(
                    data.Time - 167f,
                    3f,
                    300f,
                    1550f);
            }
        }

        /// <summary>
        /// Gör att alla partiklar som befinner sig i entityns närhet, sugs in i entityn
        /// </summary>
        public static void Suck(Vector3 entityPosition)
        {
            // Uses the raw frame delta: TimeScale, each particle's TimeScale and Paused do not
            // affect it.
            float dt = (float) Globals.GameTime.ElapsedGameTime.TotalSeconds;

            Vector3 targetPos = entityPosition;

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity))
                    continue;

                Vector3 diff = targetPos - Position[i].Vector;
                float distance = diff.LengthSquared();

                // Only particles within 64 units are pulled; one exactly at the entity is skipped
                // because it has no direction.
                if (distance == 0 || distance > 64 * 64)
                {
                    continue;
                }

                Vector3 direction = diff / MathF.Sqrt(distance);

                // Mer attraktion på nära håll
                float softened = MathHelper.Max(distance / 16f, 40 * 40);
                // Within 64 units, distSq / 16 is at most 256, so softened is always 1600 and
                // strength is 400, reduced to 100 below for particles without the Gravity flag.
                float strength = 800 * 800 / softened;

                if (!Mask[i].HasFlags(ParticleMasks.Gravity))
                {
                    strength *= 0.25f;
                }

                // Adds the pull toward the entity, scaled by the frame delta.
                Velocity[i].Vector += direction * strength * dt;
            }
        }


        /// <summary>
        /// Gör att alla partiklar som befinner sig i entityns närhet, sugs in i entityn
        /// </summary>
        public static void SuckAndBlow(Vector3 entityPosition, float scale)
        {
            // Uses the raw frame delta, like Suck, but the force is applied away from the entity
            // with an extra vertical term.
            float dt = (float) Globals.GameTime.ElapsedGameTime.TotalSeconds;

            Vector3 targetPos = entityPosition;

            for (int i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(ParticleMasks.Velocity))
                    continue;

                Vector3 diff = targetPos - Position[i].Vector;
                float distance = diff.LengthSquared();

                if (distance == 0 || distance > 64 * 64)
                {
                    continue;
                }

                Vector3 direction = diff / MathF.Sqrt(distance);

                // Mer attraktion på nära håll
                float softened = MathHelper.Max(distance / 16f, 40 * 40);
                float strength = 800 * 800 / softened;

                // blow is positive only when distSq lies within 100 of 4096 (4050 gives 54). It
                // turns negative inside 14 units (distSq 100 gives -96), so near particles are
                // pushed down and particles at the edge are lifted.
                float blow = Math.Max(100 - Math.Abs(distance - 64 * 64), 0);
                blow -= Math.Max(14 * 14 - distance, 0);

                if (!Mask[i].HasFlags(ParticleMasks.Gravity))
                {
                    strength *= 0.25f;
                    // Particles without the Gravity flag get a quarter of the strength but sixteen
                    // times the blow.
                    blow *= 4 * 4;
                }
                else if (Mask[i].HasFlags(ParticleMasks.Collision))
                {
                    // Gravity particles that are colliding and lie within 0.5 of their floor get
                    // double strength, 800; all gravity particles that collide get 32 times the
                    // blow.
                    if (Math.Abs(Collision[i].FloorHeight - Position[i].Vector.Z) < 0.5f)
                    {
                        strength *= 2;
                    }


                    blow *= 4 * 4 * 2;
                }

                // direction points toward the entity, so negating it pushes particles outward.
                Vector3 force = -direction * strength;

                force.Z += blow;

                Velocity[i].Vector += force * dt;
            }
        }
    }
}
