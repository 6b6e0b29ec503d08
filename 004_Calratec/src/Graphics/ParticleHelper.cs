/*
 * Static helpers that create particles in the shared ParticleSystem. Each helper takes a particle
 * index from NewParticle or NewParticleFromData and then writes component arrays such as Mask,
 * General, Position, Drawable, Fade, Velocity, Gravity, Friction and Collision at that index, with
 * the mask choosing which components the particle uses. Random variation comes from
 * Globals.ParticleRandom throughout. Ground blood combines a named particle data entry with an
 * optional sprite VFX animation, both placed along the hit direction. The dust poof emitter stays
 * null until EmittersLoaded runs, and SpawnDustPoof does nothing before then.
 */
using Calratec.Database;
using Calratec.Particles;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;

namespace Calratec.Graphics;

public static class ParticleHelper
{
    /// <summary>
    /// Loaded once when the class is first used, with 16 by 16 frames; SpawnBloodSplatter falls
    /// back to it when no sheet is passed.
    /// </summary>
    public static readonly SpriteSheet DefaultBloodSheet = DorleZa.Shared.Content.SpriteSheet("media/particles/blood2", 16, 16);

    /// <summary>
    /// Stays null until EmittersLoaded assigns it, and SpawnDustPoof checks it before every use.
    /// </summary>
    public static ParticleEmitter DustPoof32Emitter;

    /// <summary>
    /// Creates a motionless decal and returns its particle index. Without a Velocity bit in its
    /// mask it stays where it is placed, and it only draws and fades out.
    /// </summary>
    public static int SpawnBloodSplatter(Vector3 position, SpriteSheet bloodSheet = null)
    {
        bloodSheet ??= DefaultBloodSheet;
        
        var particle = ParticleSystem.NewParticle();

        ParticleSystem.Mask[particle] = ParticleMasks.Drawable | ParticleMasks.Fade;
        // Lifetime is 300 scaled by a random factor between 0.95 and 1.05, so it falls between 285
        // and 315.
        ParticleSystem.General[particle].MaxLifeLength = 300f * RandomHelper.NextFloat(Globals.ParticleRandom, 0.95f, 1.05f);
        ParticleSystem.Position[particle] = new Position { Angle = 0f, Vector = position };
        // The frame index is drawn from 0 to 9 because the upper bound of Next is exclusive, so
        // the sheet needs at least ten frames. Vertical false lays the sprite flat on the ground,
        // and the negative sort offset moves it back in draw order.
        ParticleSystem.Drawable[particle] = new Drawable
        {
            Vertical = false,
            SortOffset = -16f,
            Offset = new Vector3(0f, 0.1f, 0f),
            Color = Vector4.One,
            Frame = Globals.ParticleRandom.Next(0, 10),
            Sprite = bloodSheet,
        };
        ParticleSystem.Fade[particle] = new Fade
        {
            Type = Fade.FadeType.FadeOut,
            FadeTime = 0.5f,
        };
        return particle;
    }

    /// <summary>
    /// Creates physics debris that falls, bounces, slides to a stop, can be pushed and fades out.
    /// Passing a negative groundFriction or bounciness, as the defaults do, picks a random value
    /// instead. For example, the default lifelength of 120 gives a lifetime between 114 and 126.
    /// </summary>
    public static int SpawnBouncyPushableParticle(Vector3 position, Vector3 velocity, ref Drawable drawable, float gravityScale = 1f, float groundFriction = -1f, float bounciness = -1f, float lifelength = 120f)
    {
        var random = Globals.ParticleRandom;

        var particle = ParticleSystem.NewParticle();
        ParticleSystem.General[particle].MaxLifeLength = lifelength * RandomHelper.NextFloat(random, 0.95f, 1.05f);
        ParticleSystem.Mask[particle] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Pushable | ParticleMasks.Collision | ParticleMasks.Gravity | ParticleMasks.Friction;
        ParticleSystem.Position[particle] = new Position { Vector = position };
        ParticleSystem.Velocity[particle] = new Velocity { Vector = velocity };
        ParticleSystem.Drawable[particle] = drawable;
        ParticleSystem.Gravity[particle] = new Gravity
        {
            GravityScale = gravityScale,
        };
        ParticleSystem.Fade[particle] = new Fade 
        { 
            Type = Fade.FadeType.FadeOut, 
            FadeTime = 0.5f * RandomHelper.NextFloat(random, 0.95f, 1.05f) 
        };
        // Any negative value counts as "pick randomly", giving a friction between 460 and 960,
        // while zero is kept as zero friction.
        if (groundFriction < 0)
        {
            groundFriction = RandomHelper.NextFloat(random, 460f, 960f);
        }
        ParticleSystem.Friction[particle] = new Friction { GroundFriction = groundFriction };
        // Negative again means random, and the random bounciness falls between 0.15 and 0.25.
        if (bounciness < 0)
        {
            bounciness = RandomHelper.NextFloat(random, 0.15f, 0.25f);
        }
        ParticleSystem.Collision[particle] = new Collision { Bounciness = bounciness };
        return particle;
    }

    /// <summary>
    /// Like SpawnBouncyPushableParticle, but the mask leaves out Pushable and the ground friction
    /// is fixed at 1000.
    /// </summary>
    public static int SpawnUnpushableParticle(Vector3 position, Vector3 velocity, ref Drawable drawable, float gravityScale = 1f, float bounciness = -1f)
    {
        var particle = ParticleSystem.NewParticle();
        // Multiplies whatever lifetime the new slot already holds by a 0.95 to 1.05 factor instead
        // of assigning a fresh value.
        ParticleSystem.General[particle].MaxLifeLength *= RandomHelper.NextFloat(Globals.ParticleRandom, 0.95f, 1.05f);
        ParticleSystem.Mask[particle] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Fade | ParticleMasks.Collision | ParticleMasks.Gravity | ParticleMasks.Friction;
        ParticleSystem.Position[particle] = new Position { Vector = position };
        ParticleSystem.Velocity[particle] = new Velocity { Vector = velocity };
        ParticleSystem.Drawable[particle] = drawable;
        ParticleSystem.Gravity[particle] = new Gravity
        {
            GravityScale = gravityScale,
        };
        ParticleSystem.Fade[particle] = new Fade { Type = Fade.FadeType.FadeOut, FadeTime = 0.5f * RandomHelper.NextFloat(Globals.ParticleRandom, 0.95f, 1.05f) };
        ParticleSystem.Friction[particle] = new Friction { GroundFriction = 1000f };
        return particle;
    }
    
    /// <summary>
    /// The horizontal part has length velocityLength in a uniformly random direction on the XY
    /// plane, and Z is an independent upward speed in [zMin, zMax]. For example, a length of 50 at
    /// angle π/2 gives (0, 50, z).
    /// </summary>
    public static Vector3 GetRandomDirectionVelocity(float velocityLength, float zMin = 60, float zMax = 100)
    {
        var random = Globals.ParticleRandom;
        var directionAngle = RandomHelper.NextFloat(random, 0f, MathHelper.TwoPi);
        var velocity = new Vector3(
            velocityLength * MathF.Cos(directionAngle),
            velocityLength * MathF.Sin(directionAngle),
            RandomHelper.NextFloat(random, zMin, zMax));
        return velocity;
    }
    
    /// <summary>
    /// Spawns particleAmount debris pieces at one shared point; a count of zero or less spawns
    /// none. The frame for each piece is drawn from [inclusiveMinFrame, exclusiveMaxFrame).
    /// </summary>
    public static void SpawnBreakableParticles(EntityWrapper entity, SpriteSheet sheet, int inclusiveMinFrame, int exclusiveMaxFrame, Vector3 particleDrawOffset, bool verticalFrame, int particleAmount)
    {
        // Moves the spawn point one step ahead along the entity's velocity, scaled by its Fdt, so
        // the debris appears where the entity is heading.
        var position = entity.Position + entity.Velocity * entity.Fdt;

        for (var u = 0; u < particleAmount; u++)
        {
            var particle = ParticleSystem.NewParticle();
            var random = Globals.ParticleRandom;
            ParticleSystem.Mask[particle] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Pushable | ParticleMasks.Collision | ParticleMasks.Gravity | ParticleMasks.Friction;
            ParticleSystem.Position[particle] = new Position {Vector = position};
            ParticleSystem.Drawable[particle] = new Drawable
            {
                Sprite = sheet,
                Frame = random.Next(inclusiveMinFrame, exclusiveMaxFrame),
                Offset = particleDrawOffset,
                Vertical = verticalFrame,
                Color = Vector4.One,
                SortOffset = 0f
            };
            // Each piece gets a horizontal speed of 10 to 130 in a random direction, an upward
            // kick of 10 to 40, and half the entity's velocity. For example, an entity moving at
            // (100, 0, 0) adds (50, 0, 0) to every piece, so the debris drifts the way it was
            // moving.
            var magnitude = RandomHelper.NextFloat(random, 10f, 130f);
            var direction = RandomHelper.NextDouble(random, 0, 2 * Math.PI);
            ParticleSystem.Velocity[particle] = new Velocity
            {
                Vector = magnitude * new Vector3((float)Math.Cos(direction), (float)Math.Sin(direction), 0f) + Vector3.UnitZ * RandomHelper.NextFloat(random, 10, 40) + entity.Velocity/2
            };
            ParticleSystem.Gravity[particle] = new Gravity { GravityScale = 1f };
            ParticleSystem.Friction[particle] = new Friction { GroundFriction = 960f };
            ParticleSystem.Collision[particle] = new Collision { Bounciness = .2f };
        }
    }
    
    /// <summary>
    /// Each value other than None selects a ground particle data key in
    /// New_SpawnGroundBloodSplatter, and None skips the ground particle.
    /// </summary>
    public enum GroundBloodParticle
    {
        None,
        Explosion,
        Slash,
        Splatter,
        Spray,
        Spurt,
        Pool,
    }

    /// <summary>
    /// Each value other than None selects a VFX sprite animation by name, and None skips the
    /// animation.
    /// </summary>
    public enum BloodVfx
    {
        None,
        ExplosionVfx,
        SlashVfx,
        SplatterVfx,
        SprayVfx,
        SpurtVfx,
    }

    /// <summary>
    /// The angle comes from the hit vector before its Z is cleared, and the cleared copy is used
    /// only for the offsets, which keeps them on the ground plane. The default zero vector adds no
    /// offset.
    /// </summary>
    public static void New_SpawnGroundBloodSplatter(Vector3 position, GroundBloodParticle particle = GroundBloodParticle.Splatter, BloodVfx vfx = BloodVfx.None, Vector3 normalizedHitVector = default)
    {
        var angle = normalizedHitVector.ToAngle();
        normalizedHitVector.Z = 0f;
        
        if (particle != GroundBloodParticle.None)
        {
            ParticleData pData = particle switch
            {
                GroundBloodParticle.Explosion => ParticleDataBase.GetParticleData("blood_explosion:ground"),
                GroundBloodParticle.Slash => ParticleDataBase.GetParticleData("blood_slash:ground"),
                GroundBloodParticle.Splatter => ParticleDataBase.GetParticleData("blood_splatter:ground"),
                GroundBloodParticle.Spray => ParticleDataBase.GetParticleData("blood_spray:ground"),
                GroundBloodParticle.Spurt => ParticleDataBase.GetParticleData("blood_spurt:ground"),
                GroundBloodParticle.Pool => ParticleDataBase.GetParticleData("blood_pool:ground"),
                GroundBloodParticle.None => throw new ArgumentOutOfRangeException(nameof(particle), particle, null),
                _ => throw new ArgumentOutOfRangeException(nameof(particle), particle, null)
            };
            var newParticle = ParticleSystem.NewParticleFromData(pData);
            // Keeps the lifetime set by the particle data but varies it by plus or minus 5
            // percent.
            ParticleSystem.General[newParticle].MaxLifeLength *= RandomHelper.NextFloat(Globals.ParticleRandom, 0.95f, 1.05f);
            // Directional kinds are pushed along the hit direction, 32 for Slash, 24 for Splatter
            // and 16 for Spray and Spurt, and rotated by the hit angle plus π/4. For example, hit
            // (1, 0, 0) with Splatter gives position + (24, 0, 0). Pool gets a random rotation,
            // and Explosion sits unrotated at the position.
            ParticleSystem.Position[newParticle] = particle switch
            {
                GroundBloodParticle.Explosion => new Position { Angle = 0, Vector = position },
                GroundBloodParticle.Slash => new Position { Angle = angle + MathHelper.PiOver4, Vector = position + normalizedHitVector * 32 },
                GroundBloodParticle.Splatter => new Position { Angle = angle + MathHelper.PiOver4, Vector = position + normalizedHitVector * 24 },
                GroundBloodParticle.Spray => new Position { Angle = angle + MathHelper.PiOver4, Vector = position + normalizedHitVector * 16 },
                GroundBloodParticle.Spurt => new Position { Angle = angle + MathHelper.PiOver4, Vector = position + normalizedHitVector * 16 },
                GroundBloodParticle.Pool => new Position { Angle = Globals.ParticleRandom.NextSingle() * MathHelper.TwoPi, Vector = position },
                _ => throw new ArgumentOutOfRangeException(nameof(particle), particle, null)
            };
        }
        
        if (vfx != BloodVfx.None)
        {
            var vfxPlayer = vfx switch
            {
                BloodVfx.ExplosionVfx => VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("blood_explosion"),
                BloodVfx.SlashVfx => VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("blood_slash"),
                BloodVfx.SplatterVfx => VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("blood_splatter"),
                BloodVfx.SprayVfx => VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("blood_spray"),
                BloodVfx.SpurtVfx => VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("blood_spurt"),
                BloodVfx.None => throw new ArgumentOutOfRangeException(nameof(vfx), vfx, null),
                _ => throw new ArgumentOutOfRangeException(nameof(vfx), vfx, null)
            };
            // Every VFX kind currently uses the same 32-unit offset along the hit direction.
            var positionOffset = vfx switch
            {
                BloodVfx.ExplosionVfx => normalizedHitVector * 32,
                BloodVfx.SlashVfx => normalizedHitVector * 32,
                BloodVfx.SplatterVfx => normalizedHitVector * 32,
                BloodVfx.SprayVfx => normalizedHitVector * 32,
                BloodVfx.SpurtVfx => normalizedHitVector * 32,
                BloodVfx.None => throw new ArgumentOutOfRangeException(nameof(vfx), vfx, null),
                _ => throw new ArgumentOutOfRangeException(nameof(vfx), vfx, null)
            };

            // Angles outside [-π/2, π/2] draw the sprite flipped vertically, and the π/4 turn is
            // then subtracted instead of added. For example, an angle of π becomes 3π/4 with
            // FlipVertically, and an angle of 0 becomes π/4 unflipped.
            var flip = angle is < -MathHelper.PiOver2 or > MathHelper.PiOver2;
            
            var flipValue = SpriteEffects.None;

            if (flip)
            {
                angle -= MathHelper.PiOver4;
                flipValue = SpriteEffects.FlipVertically;
            }
            else
            {
                angle += MathHelper.PiOver4;
            }
            
            Graphics.VFX.VfxPlayer.PlayAnimation(vfxPlayer, position + positionOffset, angle, 1f, flipValue);
        }
    }

    /// <summary>
    /// Has to run after emitter data is available. The ! only silences the nullable warning, so a
    /// failed lookup still leaves the field null and makes SpawnDustPoof return early.
    /// </summary>
    public static void EmittersLoaded()
    {
        DustPoof32Emitter = ParticleEmitterDataBase.GetNewParticleEmitter("dust_poof_32")!;
    }
    
    public static void SpawnDustPoof(Vector3 position, Vector3 velocity = default)
    {
        if (DustPoof32Emitter == null)
            return;
        
        // The emitter is shared, so each call moves it, and it keeps the last poof's position
        // afterward.
        DustPoof32Emitter.Position = position;
        var particle = DustPoof32Emitter.SpawnParticle();
        // A negative index means no particle was produced, and returning here avoids writing the
        // arrays at an invalid index.
        if (particle < 0)
            return;
        // The writes below come after SetParticleProperties so they are not overwritten by it.
        // They slow the animation to half speed, use the caller's velocity and clear any
        // acceleration.
        DustPoof32Emitter.SetParticleProperties(particle);
        ParticleSystem.Animation[particle].TimeScale = 0.5f;
        ParticleSystem.Velocity[particle].Vector = velocity;
        ParticleSystem.Acceleration[particle].Acceleration = Vector3.Zero;
    }
}
