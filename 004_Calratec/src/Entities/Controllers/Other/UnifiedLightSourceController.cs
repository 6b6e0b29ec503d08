/*
 * Drives a configurable light fixture. EntityInitialize reads the controller parameters once into
 * fields and sets up an optional particle emitter and frame animation. It also records the
 * starting frame, the base light color and a per-entity switch threshold. Update advances the
 * animation and, when Night Only applies, takes a strength from the time-of-day light curve; that
 * strength gates the ambience sound and scales emitter, spark and smoke output. BeforeRender
 * rebuilds the light component from the stored color, an optional color profile and flicker, then
 * shows or hides the entity against the same threshold.
 */
using System;
using System.Linq;
using Calratec.Combat;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems;
using Calratec.Graphics;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;
using Shared.Entity.Components;


namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("Night Only", true)]
[ControllerParameter("Flicker", true)]

[ControllerParameter("Use Color Profile", true)]
[ControllerParameter("Color Profile", 1)]

[ControllerParameter("Use Emitter", true)]
[ControllerParameter("Emitter Name", "flame_small")]
[ControllerParameter("Emitter Time Between Emits", 0.1f)]
[ControllerParameter("Emitter Amount Spawned", 1)]
[ControllerParameter(typeof(Vector3), "Emitter Offset")]

[ControllerParameter(typeof(Vector3), "Cube Spawn Area Override")]

[ControllerParameter("Detach Light Position From Emitter", false)]

[ControllerParameter("Has Sprite Animation", true)]
[ControllerParameter("Sprite Animation Frames", "0 1 2 3")]
[ControllerParameter("Sprite Animation Frame Duration", 0.1f)]
[ControllerParameter("Sprite Animation Offset", 0)]

[ControllerParameter("Fire Sparks", false)]
[ControllerParameter("Fire Sparks Up Speed Scale", 1f)]
[ControllerParameter("Fire Smoke", false)]
[ControllerParameter("Fire Size", 0f)]

[ControllerParameter("Light Off Frame", 0)]
[ControllerParameter("Is cinematic fire entity", false)]


[ControllerParameter("Ambience Event", "")]
public class UnifiedLightSourceController : FurnitureController
{
    public const string NightOnlyKey = "Night Only";
    public const string FlickerKey = "Flicker";
    public const string ColorProfileKey = "Color Profile";
    public const string UseColorProfileKey = "Use Color Profile";

    public const string HasEmitterKey = "Use Emitter";
    public const string EmitterNameKey = "Emitter Name";
    public const string EmitterAmountKey = "Emitter Amount Spawned";
    public const string EmitterSpawnFrequencyKey = "Emitter Time Between Emits";
    public const string EmitterOffsetKey = "Emitter Offset";

    public const string CubeSpawnAreaOverrideKey = "Cube Spawn Area Override";
    public const string DetachLightPositionFromEmitterKey = "Detach Light Position From Emitter";
    
    public const string HasSpriteAnimationKey = "Has Sprite Animation";
    public const string SpriteAnimationFramesKey = "Sprite Animation Frames";
    public const string SpriteAnimationFrameDurationKey = "Sprite Animation Frame Duration";
    public const string SpriteAnimationOffsetKey = "Sprite Animation Offset";

    public const string FireSparkKey = "Fire Sparks";
    public const string FireSparksUpScaleKey = "Fire Sparks Up Speed Scale";
    public const string FireSmokeKey = "Fire Smoke";
    public const string FireSizeKey = "Fire Size";
    public const string LightOffFrameKey = "Light Off Frame";
    public const string CinematicFireKey = "Is cinematic fire entity";
    public const string AmbienceEventKey = "Ambience Event";
    public const string Key = "";

    /// <summary>
    /// Shared by every instance and by both static spark spawners; a static readonly field, so it
    /// is loaded once per type.
    /// </summary>
    private static readonly SpriteSheet FireSparkSheet = Content.SpriteSheet("media/particles/fire_spark", 16, 16);

    public bool NightOnly;
    public bool Flicker;
    /// <summary>
    /// Time fed to the flicker function. It starts at a random value so instances don't flicker in
    /// step, and Update only advances it while the light has positive strength.
    /// </summary>
    public float FlickerTimer;

    public bool UseColorProfile;
    public int ColorProfile;

    public bool HasEmitter;
    public Vector3 EmitterOffset;
    /// <summary>
    /// Created only when Use Emitter is set; Update dereferences it under the same HasEmitter
    /// guard.
    /// </summary>
    public ParticleEmitter? Emitter;

    public bool HasSpriteAnimation;
    public FrameAnimation SpriteAnimation;

    public bool HasFireSparks;
    public float FireSparksUpScale;
    public bool HasFireSmoke;
    public float FireSize;

    /// <summary>
    /// Frame the entity had at initialization. BeforeRender restores it when the light turns back
    /// on and no sprite animation is driving the frame.
    /// </summary>
    public int LightOnFrame;
    public int LightOffFrame;
    /// <summary>
    /// Base light color captured from the light component at init. BeforeRender copies it back
    /// every frame before flicker multiplies it, so the multiplication never compounds across
    /// frames; the ImGui editor also changes it live.
    /// </summary>
    public Vector3 LightColor;
    /// <summary>
    /// Per-entity light-curve threshold below which the light counts as off. It is derived from a
    /// hash of the entity id, so different lights switch at slightly different curve values.
    /// </summary>
    public float TurnOnOffOffset;

    public bool IsCinematicFireEntity;


    private string _ambienceEvent = "";
    /// <summary>
    /// Created lazily the first time the light has strength and an ambience event name is set;
    /// stays null otherwise.
    /// </summary>
    private Calratec.Sound.AudioEvent.AudioEvent? _audioEvent;

    public override void EntityUnload()
    {
        // Stop runs before Unload; both are skipped when no event was ever created.
        _audioEvent?.Stop();
        _audioEvent?.Unload();
    }

    public override void EntityInitialize()
    {
        base.EntityInitialize();

        IsCinematicFireEntity = Parameters.GetBool(CinematicFireKey);

        // A ref to the light component, so the writes below go straight into the component
        // storage.
        ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
        
        NightOnly = Parameters.GetBool(NightOnlyKey);
        Flicker = Parameters.GetBool(FlickerKey);
        if (Flicker)
        {
            // Random starting phase for the flicker timer, drawn from the shared particle random
            // source.
            FlickerTimer = RandomHelper.NextFloat(Globals.ParticleRandom, -69320, 562);
        }

        UseColorProfile = Parameters.GetBool(UseColorProfileKey);
        ColorProfile = Parameters.GetInt(ColorProfileKey);
        
        HasEmitter = Parameters.GetBool(HasEmitterKey);
        // Read even without an emitter, because Update also adds it to the spark and smoke spawn
        // positions.
        EmitterOffset = Parameters.GetVector3(EmitterOffsetKey);
        if (HasEmitter)
        {
            var emitterName = Parameters.GetString(EmitterNameKey)!;
            Emitter = ParticleEmitterDataBase.GetNewParticleEmitter(emitterName);
            Emitter.Offset = EmitterOffset;
            Emitter.AmountSpawned = Parameters.GetInt(EmitterAmountKey);
            Emitter.TimeBetweenSpawns = Parameters.GetFloat(EmitterSpawnFrequencyKey);
            if (!Parameters.GetBool(DetachLightPositionFromEmitterKey))
            {
                // Ties the light position to the emitter offset, converted with ToXzy, plus 4 on
                // Z. This runs before the shape-based adjustments below, so the circle case's
                // extra Y and Z shifts move only the emitter, not the light.
                lightSource.Offset = Emitter.Offset.ToXzy() + new Vector3(0, 0, 4);
            }
            
            var cubeSpawnAreaOverride = Parameters.GetVector3(CubeSpawnAreaOverrideKey);

            // A zero override vector means no override, so the spawn area comes from the collision
            // shape instead. Example: a circle of radius 8 gets a sphere area of radius 6, and the
            // emitter offset moves by 8 + 3 = 11 on Y and by 3 on Z.
            if (cubeSpawnAreaOverride == Vector3.Zero)
            {
                if (Entity.Shape is CollisionCircle circle)
                {
                    Emitter.SpawnArea = new SphereSpawnArea(circle.Radius * 0.75f, 0);
                    Emitter.Offset.Y += circle.Radius;
                    Emitter.Offset.Y += 3;
                    Emitter.Offset.Z += 3;
                }
                else if (Entity.Shape is CollisionRectangle)
                {
                    Emitter.SpawnArea = new CubeSpawnArea(new Vector3(16f, 10f, 0), RectanglePositioning.Centered);
                }
                else
                {
                    Emitter.SpawnArea = new SphereSpawnArea(3, 0);
                }
            }
            else
            {
                Emitter.SpawnArea = new CubeSpawnArea(cubeSpawnAreaOverride, RectanglePositioning.Centered);
            }
            
            // Starts the emit timer at a random point within one interval, so emitters placed
            // together don't fire on the same frame.
            Emitter.SetTimer(RandomHelper.NextFloat(Globals.ParticleRandom, 0, Emitter.TimeBetweenSpawns));
        }

        HasSpriteAnimation = Parameters.GetBool(HasSpriteAnimationKey);
        if (HasSpriteAnimation)
        {
            int animationOffset = Parameters.GetInt(SpriteAnimationOffsetKey);
            // The frame list is space-separated indices shifted by the offset parameter; for
            // example "0 1 2 3" with offset 4 gives frames 4, 5, 6, 7.
            var frames = Parameters.GetString(SpriteAnimationFramesKey)!.Split(" ").Select(s => s.ParseInt() + animationOffset).ToArray();
            SpriteAnimation = new FrameAnimation(frames, Parameters.GetFloat(SpriteAnimationFrameDurationKey));
            // A random start time keeps identical animated lights out of sync.
            SpriteAnimation.RandomTime(Globals.ParticleRandom);
        }

        HasFireSparks = Parameters.GetBool(FireSparkKey);
        FireSparksUpScale = Parameters.GetFloat(FireSparksUpScaleKey);
        HasFireSmoke = Parameters.GetBool(FireSmokeKey);
        FireSize = Parameters.GetFloat(FireSizeKey);
        
        // Taken after base.EntityInitialize, so it reflects whatever frame the entity has at that
        // point.
        LightOnFrame = Entity.Frame;
        LightOffFrame = Parameters.GetInt(LightOffFrameKey);

        LightColor = lightSource.Color;
        // Example: if the hash is half of int.MaxValue, the threshold is 0.25 + 0.1 × 0.5 = 0.30.
        // Any hash between 0 and int.MaxValue keeps it between 0.25 and 0.35.
        TurnOnOffOffset = 0.25f + (0.1f * (TileRandom.Hash(Entity.Id.GetHashCode()) / (float)int.MaxValue));

        // An empty name here means no ambience sound is ever created.
        _ambienceEvent = Parameters.GetString(AmbienceEventKey, "");
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // Handle visibility for cinematic fires
        if (IsCinematicFireEntity)
        {
            // With the cinematic fires flag off, the entity is hidden and the rest of Update is
            // skipped, so no animation, sound or particles run.
            if (DebugTools.SamuelsCinematicHelper.TurnOnBuildingFires)
                Entity.Visible = true;
            else
            {
                Entity.Visible = false;
                return;
            }
        }

        float dt = Entity.Fdt;

        if (HasSpriteAnimation)
        {
            SpriteAnimation.Update(dt);
            // This frame is set even when the light is off; in that case BeforeRender overwrites
            // it with the off frame.
            Entity.Frame = SpriteAnimation.CurrentFrame;
        }
        
        // The time-of-day curve applies in exterior mode, or indoors when the interior world's
        // lighting enables time-based lights; BeforeRender repeats the same test.
        bool curveAffected = WorldHandler.Mode == WorldHandler.WorldMode.Exterior ||
                             InteriorWorldHandler.World.SharedWorld.LightingProperties.TimeBasedLights;

        float strength;

        if (NightOnly && curveAffected)
        {
            float lightLevel = AmbienceSystem.GetTimeBasedLightCurve();
            // Below this entity's threshold the light is fully off rather than dim; above it,
            // strength equals the curve value itself.
            if (lightLevel < TurnOnOffOffset) lightLevel = 0;
            strength = lightLevel;
        }
        else
        {
            strength = 1f;
        }

        // At zero strength the sound stops and everything below is skipped for this frame,
        // including the emitter, sparks, smoke and flicker timer.
        if (strength <= 0f)
        {
            _audioEvent?.Stop();
            return;
        }
        else
        {
            // create and play ambience event if not already present
            if (_audioEvent == null && !string.IsNullOrEmpty(_ambienceEvent))
            {
                var args = new Calratec.Sound.AudioEventArgs(_ambienceEvent, true, 1.0f, 1f);
                _audioEvent = AudioEventFactory.CreateAudioEvent(args);
            }
            // Play is called whenever the event isn't playing, which restarts it after the stop
            // issued on a zero-strength frame.
            if (_audioEvent != null && !_audioEvent.Playing) _audioEvent.Play();
            // The event's position follows the entity every frame.
            _audioEvent?.SetPosition(Entity.Position);
            _audioEvent?.Update(dt);
        }

        if (HasEmitter)
        {
            Emitter!.Position = Entity.Position;
            // Scaling dt by strength slows emission as the light dims; at strength 0.5 the emitter
            // advances half as fast.
            Emitter.Update(dt * strength);
        }

        if (HasFireSparks)
        {
            var spriteWidth = Entity.SpriteSheet.SpriteWidth;
            // The spark area is as wide as the sprite and centred on it, and spans -4 to 16 on its
            // second axis. ToVector3Xz turns each sampled point into a 3D offset, which is added
            // to the entity position and the emitter offset.
            var sparkSpawnArea = new RectangleF(-spriteWidth / 2f, -4, spriteWidth, 20);
            
            // Uses the same strength-scaled dt as the emitter. The rate argument is 0.6 of Fire
            // Size, so a Fire Size of 0 passes 0.
            EffectHelper.SpawnParticles(dt * strength, FireSize * 0.6f, () =>
            {
                UnifiedLightSourceController.SpawnFireSpark(Entity.Position + EmitterOffset + RandomHelper.NextInRectangle(Globals.ParticleRandom, sparkSpawnArea).ToVector3Xz(), FireSparksUpScale);
            });
        }

        if (HasFireSmoke)
        {
            var spriteWidth = Entity.SpriteSheet.SpriteWidth;
            // The smoke area is inset 8 units from each side of the sprite; a 32-wide sprite
            // yields x from -8 to 8, and y spans 6 to 16.
            var smokeSpawnArea = new RectangleF(-spriteWidth / 2f + 8, 6, spriteWidth - 16, 10);
            
            EffectHelper.SpawnParticles(dt * strength, FireSize * 0.6f, () =>
            {
                UnifiedLightSourceController.SpawnSmoke(Entity.Position + EmitterOffset + RandomHelper.NextInRectangle(Globals.ParticleRandom, smokeSpawnArea).ToVector3Xz());
            });
        }

        if (Flicker)
        {
            // Advanced only on lit frames, since dark frames return earlier.
            FlickerTimer += dt;
        }
    }

    public override void BeforeRender()
    {
        base.BeforeRender();

        // Handle visibility for cinematic fires
        if (IsCinematicFireEntity)
        {
            if (DebugTools.SamuelsCinematicHelper.TurnOnBuildingFires)
            {
                // Sets both the component mask flag and the Visible property. The else branch
                // clears both and skips the light setup.
                Entity.MaskRef.SetFlag(Component.Visible);
                Entity.Visible = true;
            }
            else
            {
                Entity.MaskRef.RemoveFlag(Component.Visible);
                Entity.Visible = false;
                return;
            }
        }

        ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
        // The color is reset from the stored base color every frame; without this, flicker's
        // multiplication would accumulate.
        lightSource.Color = LightColor;
        
        // Profiles overwrite the reset color and set hardness, radius and attenuation. Profile
        // numbers other than 1 to 5 leave the captured LightColor and the existing values in
        // place. Colors are written as 0 to 255 channels, divided by 255 and multiplied by an
        // intensity factor.
        if (UseColorProfile)
        {
            if (ColorProfile == 1)
            {
                lightSource.Color = new Vector3(255, 154, 71) / 255f * 4f;
                lightSource.Hardness = 0.4f;
                lightSource.Radius = 80f;
                lightSource.Attenuation = new Vector3(1f, 1024, 64);
            }
            else if (ColorProfile == 2)
            {
                // Same color as profile 1, at intensity 3 instead of 4 and with radius 60.
                lightSource.Color = new Vector3(255, 154, 71) / 255f * 3f;
                lightSource.Hardness = 0.4f;
                lightSource.Radius = 60;
                lightSource.Attenuation = new Vector3(1f, 1024, 64);
            }
            else if (ColorProfile == 3)
            {
                lightSource.Color = new Vector3(71, 199, 255) / 255f * 3f;
                lightSource.Hardness = 0.4f;
                lightSource.Radius = 80f;
                lightSource.Attenuation = new Vector3(1f, 1024, 64);
            }
            else if (ColorProfile == 4)
            {
                // Same color and intensity as profile 1, but harder (0.6) and with a much smaller
                // radius of 16.
                lightSource.Color = new Vector3(255, 154, 71) / 255f * 4f;
                lightSource.Hardness = 0.6f;
                lightSource.Radius = 16f;
                lightSource.Attenuation = new Vector3(1f, 1024, 64);
            }
            else if (ColorProfile == 5)
            {
                lightSource.Color = new Vector3(71, 255, 127.5f) / 255f * 3f;
                lightSource.Hardness = 0.6f;
                lightSource.Radius = 80f;
                lightSource.Attenuation = new Vector3(1f, 1024, 64);
                // Only profile 5 assigns DrawShadows; the other profiles leave it as it was.
                lightSource.DrawShadows = true;
            }
        }

        if (Flicker)
        {
            var profile = EffectHelper.FlickerHelper(FlickerTimer, 2f, 0.05f, 1f);
            // Multiplies the whole color, so flicker scales the brightness of whichever color was
            // chosen above.
            lightSource.Color *= profile;
        }
        bool curveAffected = WorldHandler.Mode == WorldHandler.WorldMode.Exterior ||
                             InteriorWorldHandler.World.SharedWorld.LightingProperties.TimeBasedLights;

        if (NightOnly && curveAffected)
        {
            TimeSystem.UpdateTimeBasedLight(Entity);
            // Uses the same per-entity threshold as Update, so the visual switch lines up with
            // when the sound and particles stop.
            if (AmbienceSystem.GetTimeBasedLightCurve() < TurnOnOffOffset)
            {
                // The off frame replaces any animated frame Update set. Removing the mask flag
                // hides the entity until the curve rises above the threshold again.
                Entity.Frame = LightOffFrame;

                Entity.MaskRef.RemoveFlag(Component.Visible);
                
                return;
            }

            Entity.MaskRef.SetFlag(Component.Visible);
            // Animated lights already get their frame in Update; only static ones need the on
            // frame restored.
            if (!HasSpriteAnimation)
            {
                Entity.Frame = LightOnFrame;
            }
        }
        else
        {
            // Lights outside the night-only curve case are shown every frame.
            Entity.MaskRef.SetFlag(Component.Visible);
        }
    }
    
    public override void CreateImGui()
    {
        base.CreateImGui();
        
        // Edits LightColor by reference. BeforeRender copies it into the light each frame, so
        // changes show immediately unless a color profile overrides them.
        Toolkit.ImGuiAssist.ColorEdit("Light Color", ref LightColor);
    }

    /// <summary>
    /// Creates one spark particle at pos. The mask selects which component behaviours apply, and
    /// each component is filled with randomized values. Update calls this once per spark.
    /// </summary>
    public static void SpawnFireSpark(Vector3 pos, float upScale)
    {
        var random = Globals.ParticleRandom;
        
        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] =
            ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration | 
            ParticleMasks.Gravity | ParticleMasks.Friction | ParticleMasks.Temperature | 
            ParticleMasks.Floaty;

        // The time scale lands between 0.51 and 0.69 (0.85 to 1.15 times 0.6).
        ParticleSystem.General[particle] = new General()
        {
            MaxLifeLength = 1f,
            TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f) * 0.6f
        };

        ParticleSystem.Drawable[particle] = new Drawable()
        {
            Color = new Vector4(1f, 1f, 1f, 1f),
            Frame = 0,
            Sprite = FireSparkSheet,
            Vertical = true,
        };

        ParticleSystem.Fade[particle] = new Fade()
        {
            Type = Fade.FadeType.FadeOut,
            FadeTime = 0.1f
        };

        ParticleSystem.Position[particle] = new Position()
        {
            Vector = pos,
            Angle = RandomHelper.NextFloat(random) * MathF.PI * 2f
        };


        // The horizontal part comes from the spark velocity helper times 72, with its Y removed.
        // The Z part is 16 scaled by upScale, for example 32 for an upScale of 2.
        ParticleSystem.Velocity[particle] = new Velocity()
        {
            Vector = VfxHelper.GetSparkVelocity() * 72 * new Vector3(1,0,1) + new Vector3(0, 0, 16) * upScale
        };
        var angleAcc = RandomHelper.NextFloat(random, 3f, 6f);
        // Flips the spin direction half the time, so the spin magnitude is 3 to 6 either way.
        if (random.NextSingle() < 0.5f) angleAcc = -angleAcc;
        
        ParticleSystem.Acceleration[particle] = new AccelerationComponent()
        {
            Acceleration = new Vector3(0f, 0f, 0),
            AngleAcc = angleAcc
        };

        // A random angle, a distance of 5 to 10 and a wide random time give each spark its own
        // floaty phase.
        ParticleSystem.Floaty[particle] = new FloatyComponent()
        {
            Angle = RandomHelper.NextFloat(random) * MathF.PI * 2f,
            Distance = RandomHelper.NextFloat(random, 5, 10),
            Time = RandomHelper.NextFloat(random, -10000, 10000)
        };

        ParticleSystem.Temperature[particle] = new TemperatureComponent();

        // Each spark gets a gravity scale between -0.1 and 0.5.
        ParticleSystem.Gravity[particle] = new Gravity()
        {
            GravityScale = RandomHelper.NextFloat(random, -0.1f, 0.5f)
        };
        
        ParticleSystem.Friction[particle] = new Friction()
        {
            GroundFriction = 0,
            AirFriction = 32
        };
    }

    /// <summary>
    /// Same particle setup as SpawnFireSpark, except the horizontal speed factor is 42, the Z speed
    /// is a fixed 16, and the caller's velocity becomes a constant acceleration.
    /// </summary>
    public static void SpawnFireSparkWithVelocity(Vector3 pos, float upScale, Vector3 velocity)
    {
        var random = Globals.ParticleRandom;

        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] =
            ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Acceleration |
            ParticleMasks.Gravity | ParticleMasks.Friction | ParticleMasks.Temperature |
            ParticleMasks.Floaty;

        ParticleSystem.General[particle] = new General()
        {
            MaxLifeLength = 1f,
            TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f) * 0.6f
        };

        ParticleSystem.Drawable[particle] = new Drawable()
        {
            Color = new Vector4(1f, 1f, 1f, 1f),
            Frame = 0,
            Sprite = FireSparkSheet,
            Vertical = true,
        };

        ParticleSystem.Fade[particle] = new Fade()
        {
            Type = Fade.FadeType.FadeOut,
            FadeTime = 0.1f
        };

        ParticleSystem.Position[particle] = new Position()
        {
            Vector = pos,
            Angle = RandomHelper.NextFloat(random) * MathF.PI * 2f
        };


        ParticleSystem.Velocity[particle] = new Velocity()
        {
            Vector = VfxHelper.GetSparkVelocity() * 42 * new Vector3(1, 0, 1) + new Vector3(0, 0, 16)
        };
        var angleAcc = RandomHelper.NextFloat(random, 3f, 6f);
        if (random.NextSingle() < 0.5f) angleAcc = -angleAcc;

        // The velocity argument is multiplied by 350; for example (0.1, 0, 0) gives an
        // acceleration of (35, 0, 0).
        ParticleSystem.Acceleration[particle] = new AccelerationComponent()
        {
            Acceleration = velocity * 350,
            AngleAcc = angleAcc
        };

        ParticleSystem.Floaty[particle] = new FloatyComponent()
        {
            Angle = RandomHelper.NextFloat(random) * MathF.PI * 2f,
            Distance = RandomHelper.NextFloat(random, 5, 10),
            Time = RandomHelper.NextFloat(random, -10000, 10000)
        };

        ParticleSystem.Temperature[particle] = new TemperatureComponent();

        ParticleSystem.Gravity[particle] = new Gravity()
        {
            GravityScale = RandomHelper.NextFloat(random, -0.1f, 0.5f)
        };

        ParticleSystem.Friction[particle] = new Friction()
        {
            GroundFriction = 0,
            AirFriction = 32
        };
    }
    
    /// <summary>
    /// Two smoke sheets; SpawnSmoke picks one of them at random for each particle.
    /// </summary>
    private static readonly SpriteSheet Smoke1 = Content.SpriteSheet("media/particles/vfx/smoke1", 16, 48);
    private static readonly SpriteSheet Smoke2 = Content.SpriteSheet("media/particles/vfx/smoke2", 16, 48);
    /// <summary>
    /// Frame indices shared by every smoke particle's animation.
    /// </summary>
    private static readonly int[] SmokeFrames = new[] {0,1, 2, 3, 4, 5 };

    /// <summary>
    /// Spawns one smoke puff at pos. It starts with a Z speed of 32 plus a random spread scaled by
    /// 2, and has a constant Z acceleration between 12 and 16.
    /// </summary>
    public static void SpawnSmoke(Vector3 pos)
    {
        var random = Globals.ParticleRandom;
        
        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] =
            ParticleMasks.Animated | ParticleMasks.Fade | ParticleMasks.Acceleration;

        ParticleSystem.General[particle] = new General()
        {
            MaxLifeLength = 2f,
            TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.85f, 1.15f)
        };
        
        // The sheet and the horizontal flip are each chosen by a coin flip, giving four visual
        // variants.
        ParticleSystem.Drawable[particle] = new Drawable()
        {
            Color = new Vector4(1f, 1f, 1f, 1f),
            Frame = 0,
            Sprite = RandomHelper.NextBool(random) ? Smoke1 : Smoke2,
            Vertical = true,
            FlipAlongX = RandomHelper.NextBool(random),
            Emissiveness = 0 / 255f
        };

        ParticleSystem.Fade[particle] = new Fade()
        {
            Type = Fade.FadeType.FadeInAndOut,
            FadeTime = 0.25f
        };

        ParticleSystem.Position[particle] = new Position()
        {
            Vector = pos,
            Angle = 0
        };

        ParticleSystem.Velocity[particle] = new Velocity()
        {
            
            Vector = RandomHelper.NextVector3(Globals.ParticleRandom) * 2 + new Vector3(0, 0, 32)
        };

        ParticleSystem.Acceleration[particle] = new AccelerationComponent()
        {
            Acceleration = new Vector3(0f, 0f, RandomHelper.NextFloat(random, 12, 16)),
            AngleAcc = 0,
        };

        // Six frames at 0.2 each span 1.2, less than the MaxLifeLength of 2. With RemoveOnFinish
        // set, the particle is removed when the animation ends.
        ParticleSystem.Animation[particle] = new ParticleAnimation()
        {
            FrameAnimation = new FrameAnimation(SmokeFrames, 0.2f,  false),
            RemoveOnFinish = true,
            TimeScale = 1f,
        };
    }
}
