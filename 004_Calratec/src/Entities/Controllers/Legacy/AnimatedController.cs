/*
 * Plays a looping sprite-frame animation on an entity, picked by the "animationtype" parameter,
 * and can also make the entity a flickering fire light. EntityInitialize reads the three
 * parameters. It builds the frame sequence, plus a dust emitter for types 1 and 2, and places a
 * small flame emitter 16 units above the entity. Update relies on those objects, so
 * EntityInitialize must run first. Each tick it writes the current frame to the entity and
 * advances the animation. When lit, it also drives the flame emitter and recomputes the light
 * colour from a running flicker timer.
 */
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Particles;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter(typeof(int), "animationtype", 0)]
[ControllerParameter(typeof(double), "animationspeed", .05)]
[ControllerParameter(typeof(bool), "is_lit_fire", false)]
internal class AnimatedController : Shared.Entity.Base.AbstractController
{
    private static readonly SpriteSheet SlideDustSpriteSheet =
        DorleZa.Shared.Content.SpriteSheet("media/particles/dust3", 16, 16);

    private static readonly FrameAnimation SlideDustAnimation = new(new[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}, .14f,
        false);

    private float _animationSpeed = 0.05f;
    private FrameAnimation _animation;
    private ParticleEmitter _emitter;
    /// <summary>
    /// Accumulates Entity.Fdt only while the fire is lit and is the input to the flicker helper, so
    /// the flicker pattern pauses whenever the fire is unlit.
    /// </summary>
    public float LightAnimationTimer;
    private int _animationType;
    private bool _isLitFire;
    private ParticleEmitter _fireEmitter;

    public override void EntityInitialize()
    {
        // These defaults match those declared in the ControllerParameter attributes on the class.
        _animationType = Parameters.GetInt("animationtype", 0);
        _animationSpeed = Parameters.GetFloat("animationspeed", .05f);
        _isLitFire = Parameters.GetBool("is_lit_fire", false);

        // The flame emitter is created for every entity, but Update only moves and ticks it when
        // is_lit_fire is true.
        _fireEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("flame_small");
        _fireEmitter.Position = Entity.Position + new Vector3(0, 0, 16);

        // Types 1 and 2 share the same frames and dust emitter; 0 and any value not listed fall
        // through to the two-frame default.
        switch (_animationType)
        {
            case 1:
            case 2:
                _animation = new FrameAnimation(new[] {1, 0, 1, 2}, _animationSpeed);
                // Small dust particles spawn within a radius of 16, at a random rotation. They
                // leave straight up at 50 and have an acceleration of 20 pointing down, so they
                // rise and slow.
                _emitter = new ParticleEmitter(
                    new WeightedParticle[]
                    {
                        new(ParticleDataBase.GetParticleData("dust:small"), 100),
                    },
                    0.2f, -1, Vector3.Zero, new SphereSpawnArea(0, 16), new RotationSpan()
                    {
                        RadsMinAngle = 0,
                        RadsMaxAngle = MathHelper.TwoPi,
                    }, new VelocitySpan()
                    {
                        MinVelocity = 50f,
                        MaxVelocity = 50f,
                        Direction = new Vector3(0, 0, 1),
                    }, new AccelerationSpan()
                    {
                        MinAcceleration = 20f,
                        MaxAcceleration = 20f,
                        Direction = new Vector3(0, 0, -1),
                    });
                break;
            case 3:
                _animation =
                    new FrameAnimation(new[] {0, 1, 2, 3, 2, 1},
                        _animationSpeed);
                break;
            case 4:
                _animation = new FrameAnimation(new[] {1, 2}, _animationSpeed);
                break;
            case 5:
                _animation =
                    new FrameAnimation(new[] {0, 1, 2, 3, 4, 5, 6, 7}, _animationSpeed);
                // Type 5 starts at a random point in its eight-frame cycle, so several such
                // entities placed together do not change frames in step.
                _animation.RandomTime(Globals.ParticleRandom);
                break;
            default:
                _animation = new FrameAnimation(new[] {0, 1}, _animationSpeed);
                break;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // The frame is read before the animation advances, so the entity shows the frame from
        // before this tick's elapsed time is added.
        Entity.Frame = _animation.GetFrame();
        _animation.Update(gameTime.ElapsedGameTime.TotalSeconds);
        if (_isLitFire)
        {
            // The flame and light timer use the entity's Fdt, while the frame animation and the
            // dust emitter use the raw elapsed game time.
            _fireEmitter.Update(Entity.Fdt);
            _fireEmitter.AmountSpawned = 1;
            _fireEmitter.Position = Entity.Position + new Vector3(0, 0, 16);
            LightAnimationTimer += Entity.Fdt;
            var flicker = EffectHelper.FlickerHelper(LightAnimationTimer);
            // The colour is weighted toward red and away from blue, then doubled; for example, a
            // flicker of 1 gives (3, 2, 0.4).
            Entity.LightSourceColor = new Vector3(flicker * 1.5f, flicker, flicker * 0.2f) * 2.0f;
            Entity.LightSourceDrawShadows = false;
            GameModels.Managers.TimeSystem.UpdateTimeBasedLight(Entity);
            Entity.LightSourceOffset = new Vector3(0, 24, 0);
            Entity.LightSourceHardness = 0.33f;
            Entity.LightSourceAttenuation = new Vector3(1, 32 * 32, 64);
        }

        // The dust emitter is moved and ticked only for type 2, although type 1 builds the same
        // emitter in EntityInitialize.
        if (_animationType == 2)
        {
            _emitter.Position = Entity.Position;
            _emitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }
    }

    public override void EntityUnload()
    {
    }

    public override void WorldLoad()
    {
    }
}
