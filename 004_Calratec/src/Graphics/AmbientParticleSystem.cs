/*
 * Spawns ambient particles around the camera each frame for exterior scenes: drifting dust,
 * fireflies at night, or wind-blown fire sparks while the cinematic building-fire flag is on.
 * Update picks which effects run. Each Spawn* method hands the frame time, a rate and a
 * per-particle callback to EffectHelper.SpawnParticles. Each callback allocates one id from
 * ParticleSystem and fills that id's component slots. Every particle starts at a random point
 * inside the camera hitbox, raised by a random height, so particles appear only where the player
 * is looking. Fireflies also start a light that fades on the same schedule as the sprite.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.UserSettings;
using Calratec.World;
using Microsoft.Xna.Framework;
using Calratec.DebugTools;

namespace Calratec.Graphics
{
    public static class AmbientParticleSystem
    {
        /// <summary>
        /// Loaded by static field initializers when the class is first used, and shared by every
        /// particle that points at them through Drawable.Sprite.
        /// </summary>
        public static readonly SpriteSheet DustParticles = Content.SpriteSheet("media/particles/ambient/dust_particles_in_light2", 16, 16);
        public static readonly SpriteSheet FireFly = Content.SpriteSheet("media/particles/ambient/firefly", 12, 12);
        public static readonly SpriteSheet Glow = Content.SpriteSheet("media/particles/ambient/glow", 12, 12);
        public static readonly SpriteSheet FireSparkSheet = Content.SpriteSheet("media/particles/fire_spark", 16, 16);

        public static void SetUp()
        {
        }

        /// <summary>
        /// Called once per frame; outside exterior mode it does nothing, so interiors get no
        /// ambient particles.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
            {
                // Elapsed frame time in seconds, passed with each rate to the spawn helper.
                var dt = (float) gameTime.ElapsedGameTime.TotalSeconds;
                // While the cinematic fire flag is set, fire sparks replace dust and fireflies
                // entirely; the regular ambience returns once the flag clears.
                if (SamuelsCinematicHelper.TurnOnBuildingFires)
                {
                    SpawnFiresparks(dt);
                }
                else
                {
                        // Dust runs day and night at strength 1, and fireflies are added on top
                        // only while TimeSystem reports night.
                        SpawnDustParticles(dt, 1.0f);
                        if (TimeSystem.IsNight)
                        {
                            SpawnFireflies(dt, 1.0f);
                        }
                }
            }
        }

        /// <summary>
        /// Dust rate is 1.5 × strength; the graphics particle-scale setting is not applied here.
        /// </summary>
        public static void SpawnDustParticles(float dt, float strength)
        {
            EffectHelper.SpawnParticles(dt, 1.5f * strength, DustParticle);
        }

        public static void SpawnFireflies(float dt, float strength)
        {
            // Rate is 4 × strength × ParticlesScale; for example, strength 1 and a particle scale
            // of 0.5 give a rate of 2.
            EffectHelper.SpawnParticles(dt, 4.0f * strength * GameUserSettings.GraphicsSettings.ParticlesScale, FireFlyParticle);
        }
        
        public static void SpawnGhostFireflies(float dt, float strength)
        {
            // Uses the same rate formula as SpawnFireflies but creates the slowed, cyan-tinted
            // ghost variant.
            EffectHelper.SpawnParticles(dt, 4.0f * strength * GameUserSettings.GraphicsSettings.ParticlesScale, GhostFireFlyParticle);
        }

        public static void SpawnFiresparks(float dt)
        {
            // Fixed base rate of 24, the highest here, scaled only by ParticlesScale since no
            // strength is taken.
            EffectHelper.SpawnParticles(dt, 24f * GameUserSettings.GraphicsSettings.ParticlesScale, SpawnFireSpark);
        }

        /// <summary>
        /// Dust mote: 10 s life, faint (alpha 0.2), 1 s fade in and out, and a random velocity
        /// scaled by 16.
        /// </summary>
        private static void DustParticle()
        {
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Fade;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 10f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.9f, 1.1f),
            };
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = new Vector4(1f, 1f, 1f, 0.2f),
                Frame = Globals.ParticleRandom.Next(0, 6),
                Sprite = DustParticles,
                Vertical = true
            };
            ParticleSystem.Fade[id] = new Fade
            {
                Type = Fade.FadeType.FadeInAndOut,
                FadeTime = 1.0f,
            };
            // Random point in the camera hitbox: TopLeft plus Size scaled per axis by two values
            // in [0,1). For example, TopLeft (100,50), Size (640,360) and randoms (0.5,0.25) give
            // (420,140).
            var position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
            // ySize lies in [8,56) and is added to Y and also used as Z. For example, a random 0.5
            // gives ySize 32, turning (420,140) into (420,172,32).
            var ySize = 8 + Globals.ParticleRandom.NextSingle() * 48;
            var position3D = new Vector3(position.X, position.Y + ySize, ySize);
            ParticleSystem.Position[id] = new Position
            {
                Vector = position3D,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 16f,
            };
        }

        /// <summary>
        /// Firefly: 1.5 s life with 0.5 s fades, full opacity and slight emissiveness. It spins and
        /// accelerates along Z, and is paired with a green light that uses the same duration and
        /// fade.
        /// </summary>
        private static void FireFlyParticle()
        {
            var random = Globals.ParticleRandom;
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 1.5f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f),
            };
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = new Vector4(1f, 1f, 1f, 1f),
                Frame = Globals.ParticleRandom.Next(0, 6),
                Sprite = FireFly,
                Vertical = true,
                Emissiveness = 0.1f,
            };
            ParticleSystem.Fade[id] = new Fade
            {
                Type = Fade.FadeType.FadeInAndOut,
                FadeTime = 0.5f,
            };
            var position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
            // Height range is 8 to 40, lower than the 8 to 56 used for dust.
            var ySize = 8 + Globals.ParticleRandom.NextSingle() * 32;
            var position3D = new Vector3(position.X, position.Y + ySize, ySize);
            ParticleSystem.Position[id] = new Position
            {
                Vector = position3D,
                Angle = RandomHelper.NextFloat(random) * MathHelper.Pi * 2f,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 16f,
            };
            // Spin acceleration has magnitude 3 to 6, and the coin flip below makes it negative
            // half the time, so fireflies turn both ways; for example, 4.2 may become -4.2.
            var angleAcceleration = RandomHelper.NextFloat(random, 3f, 6f);
            if (random.NextSingle() < 0.5f)
            {
                angleAcceleration = -angleAcceleration;
            }
            ParticleSystem.Acceleration[id] = new AccelerationComponent
            {
                Acceleration = new Vector3(0f, 0f, RandomHelper.NextFloat(random, 16f, 40f)),
                AngleAcc = angleAcceleration,
            };
            // Normalized RGB 175/228/49 doubled, about (1.37, 1.79, 0.38), so light channels go
            // above 1.
            var fireFlyColor = new Vector3(175f / 255f, 228f / 255f, 49f / 255f) * 2f;
            var args = new VfxLightSourceArgs
            {
                Color = fireFlyColor,
                Attenuation = new Vector3(0.5f, 36f, 0f),
                EntityShadows = false,
                TerrainShadows = false,
                Duration = 1.5f,
                Fade = true,
                FadeType = Fade.FadeType.FadeInAndOut,
                FadeTime = 0.5f,
                Offset = new Vector3(0f, 0f, 0f),
                Radius = 12f,
            };
            // The light sits half the height below the particle in Y. For a particle at (x, y+20,
            // 20) it goes to (x, y+10, 20).
            VfxPlayer.PlayLightSource(args, position3D + new Vector3(0, -ySize * 0.5f, 0));
        }

        /// <summary>
        /// Ghost firefly: a firefly slowed by motionFactor 0.33, drawn from the Glow sheet in cyan.
        /// Its light uses different attenuation, a radius of 16 and a placement 16 lower in Z.
        /// </summary>
        private static void GhostFireFlyParticle()
        {
            var random = Globals.ParticleRandom;
            var motionFactor = 0.33f;
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 1.5f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f) * motionFactor,
            };
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = new Vector4(0.194f, 0.755f, 0.809f, 1f),
                Frame = Globals.ParticleRandom.Next(0, 6),
                Sprite = Glow,
                Vertical = true,
                Emissiveness = 0.1f,
            };
            ParticleSystem.Fade[id] = new Fade
            {
                Type = Fade.FadeType.FadeInAndOut,
                FadeTime = 0.5f * motionFactor,
            };
            var position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
            var ySize = 8 + Globals.ParticleRandom.NextSingle() * 32;
            var position3D = new Vector3(position.X, position.Y + ySize, ySize);
            ParticleSystem.Position[id] = new Position
            {
                Vector = position3D,
                Angle = RandomHelper.NextFloat(random) * MathHelper.Pi * 2f,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 16f,
            };
            var angleAcceleration = RandomHelper.NextFloat(random, 3f, 6f);
            if (random.NextSingle() < 0.5f)
            {
                angleAcceleration = -angleAcceleration;
            }
            ParticleSystem.Acceleration[id] = new AccelerationComponent
            {
                Acceleration = new Vector3(0f, 0f, RandomHelper.NextFloat(random, 16f, 40f)),
                AngleAcc = angleAcceleration,
            };
            // Same channels as the firefly light with red and blue swapped, normalized and
            // doubled.
            var fireFlyColor = new Vector3(49f / 255f, 228f / 255f, 175f / 255f) * 2f;
            var args = new VfxLightSourceArgs
            {
                Color = fireFlyColor,
                Attenuation = new Vector3(1f, 36f, 0f),
                EntityShadows = false,
                TerrainShadows = false,
                Duration = 1.5f / motionFactor,
                Fade = true,
                FadeType = Fade.FadeType.FadeInAndOut,
                FadeTime = 0.5f,
                Offset = new Vector3(0f, 0f, 0f),
                Radius = 16f,
            };
            // Same half-height Y placement as regular fireflies, with an extra -16 in Z.
            VfxPlayer.PlayLightSource(args, position3D + new Vector3(0, -ySize * 0.5f, -16));
        }

        /// <summary>
        /// Glow mote: 2 s life with a fixed push along X and Z and a constant spin. Most glows are
        /// emissive and carry a temperature component; a rare few are black.
        /// </summary>
        private static void GlowParticle()
        {
            var random = Globals.ParticleRandom;
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 2f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f),
            };
            // Chance 0.0015 (about 0.15%) makes a glow black: opaque black color, no emissiveness
            // and no temperature component.
            var black = RandomHelper.NextFloat(random) < 0.0015f;
            if (!black)
            {
                // Non-black glows add the Temperature flag with |= to the mask set above, starting
                // at 2500 and decaying at speed 2.
                ParticleSystem.Mask[id] |= ParticleMasks.Temperature;
                ParticleSystem.Temperature[id] = new TemperatureComponent
                {
                    DecaySpeed = 2f,
                    StartTemperature = 2500f,
                };
            }
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = black ? new Vector4(0f, 0f, 0f, 1f) : new Vector4(1f, 1f, 1f, 0.5f),
                Frame = Globals.ParticleRandom.Next(0, 6),
                Sprite = Glow,
                Vertical = true,
                Emissiveness = black ? 0 : 1,
            };
            ParticleSystem.Fade[id] = new Fade
            {
                Type = Fade.FadeType.FadeInAndOut,
                FadeTime = 1.0f,
            };
            var position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
            var ySize = 8 + Globals.ParticleRandom.NextSingle() * 48;
            var position3D = new Vector3(position.X, position.Y + ySize, ySize);
            ParticleSystem.Position[id] = new Position
            {
                Vector = position3D,
                Angle = RandomHelper.NextFloat(random) * MathHelper.Pi * 2f,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 16f,
            };
            ParticleSystem.Acceleration[id] = new AccelerationComponent
            {
                Acceleration = new Vector3(80f, 0f, 16f),
                AngleAcc = 5.0f,
            };
        }

        /// <summary>
        /// Spark used as SpawnFiresparks' callback. It starts 64 left of a random camera point and
        /// moves in +X, with air friction, a small random gravity scale, floaty wobble and a
        /// temperature component.
        /// </summary>
        public static void SpawnFireSpark()
        {
            var random = Globals.ParticleRandom;
            var id = ParticleSystem.NewParticle();
            ParticleSystem.Mask[id] = ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration
                                      | ParticleMasks.Gravity | ParticleMasks.Friction | ParticleMasks.Temperature
                                      | ParticleMasks.Floaty;
            ParticleSystem.General[id] = new General
            {
                MaxLifeLength = 2f,
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f) * 0.6f,
            };
            ParticleSystem.Drawable[id] = new Drawable
            {
                Color = new Vector4(1f, 1f, 1f, 1f),
                Frame = 0,
                Sprite = FireSparkSheet,
                Vertical = true,
            };
            ParticleSystem.Fade[id] = new Fade
            {
                Type = Fade.FadeType.FadeInAndOut,
                FadeTime = 0.1f,
            };
            var position = Globals.Game.Camera.HitBox.TopLeft +
                           Globals.Game.Camera.HitBox.Size *
                           new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle());
            var ySize = 8 + Globals.ParticleRandom.NextSingle() * 48;
            // Shifted 64 to the left of the sampled point; moving in +X, a spark sampled near the
            // hitbox's left edge starts outside the view.
            var position3D = new Vector3(position.X - 64f, position.Y + ySize, ySize);
            ParticleSystem.Position[id] = new Position
            {
                Vector = position3D,
                Angle = RandomHelper.NextFloat(random) * MathHelper.Pi * 2f,
            };
            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = new Vector3(160f, 0f, 16f),
            };
            var angleAcceleration = RandomHelper.NextFloat(random, 3f, 6f);
            if (random.NextSingle() < 0.5f)
            {
                angleAcceleration = -angleAcceleration;
            }
            ParticleSystem.Acceleration[id] = new AccelerationComponent
            {
                Acceleration = new Vector3(32f, 0f, 0f),
                AngleAcc = angleAcceleration,
            };
            ParticleSystem.Floaty[id] = new FloatyComponent
            {
                Angle = RandomHelper.NextFloat(random) * MathHelper.TwoPi,
                Distance = RandomHelper.NextFloat(random, 5f, 10f),
                Time = RandomHelper.NextFloat(random, -10000f, 10000f),
            };
            // Empty initializer leaves every temperature field at its default, unlike glows, which
            // set 2500 and decay 2.
            ParticleSystem.Temperature[id] = new TemperatureComponent{};
            ParticleSystem.Gravity[id] = new Gravity
            {
                GravityScale = RandomHelper.NextFloat(random, -0.1f, 0.1f),
            };
            ParticleSystem.Friction[id] = new Friction
            {
                GroundFriction = 0f,
                AirFriction = 16f,
            };
        }
    }
}
