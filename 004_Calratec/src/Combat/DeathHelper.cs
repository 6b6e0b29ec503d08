/*
 * Turns a killing blow into scattered sprite debris. Each routine reads a violence vector from the
 * damage result, spreads its direction with random rotations, scales it into a launch velocity and
 * hands each piece to ParticleHelper as a bouncy, pushable particle, optionally marking some
 * pieces to roll. The short overload forwards to the full parameter list, and SyncExplodeAsParts
 * also hides the entity's own renderer so only the parts remain. The DeathPartsArgs overload picks
 * a part count from the damage's VFX type and chooses frames around the rolling ones, using two
 * static frame lists that it clears on entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Component = Shared.Entity.Components.Component;

namespace Calratec.Combat;

public static class DeathHelper
{
    /// <summary>
    /// Forwards to the full overload with no rolling-frame list, passing headFrame as the single
    /// rolling frame and leaving the speed scale at 1.
    /// </summary>
    public static void SpawnDeathParts(EntityWrapper entity, DamageResult damageResult, float baseVelocity, SpriteSheet partsSpriteSheet, int maxFrames, Vector3 spriteOffset, bool drawAsVerticalPlane, int headFrame, int frameOffset = 0)
    {
        SpawnDeathParts(entity, damageResult, baseVelocity, partsSpriteSheet, maxFrames, spriteOffset, drawAsVerticalPlane, null, frameOffset, headFrame);
    }

    /// <summary>
    /// Spawns particles that are velocity controlled to bounce down like from a death.
    /// Use this in combination with Sync
    /// One part per frame of the sheet up to numParticles; a base velocity of 30 is the pot
    /// men's, and nScaleMod scales every part's speed.
    /// </summary>
    public static void SpawnDeathParts(EntityWrapper entity, DamageResult? damageResult, float baseVelocity = 30f, SpriteSheet? particleSheet = null, int numParticles = 8, Vector3 particleOffset = default, bool drawAsVerticalPlane = false, int[]? rollingFrames = null, int frameOffset = 0, int? rollFrame = null, float nScaleMod = 1f)
    {
        // Entities that were already removed, or given no sheet, spawn no debris.
        if (entity.Removed || particleSheet is null)
        {
            return;
        }

        var partsSpriteSheet = particleSheet;
        var maxFrames = numParticles;
        var spriteOffset = particleOffset;

        // Direction sets the mean launch direction and ViolencePercentage scales launch speed for
        // every part below.
        var violenceVector = damageResult.GetViolenceVector(entity.MaxHealth);

        var random = Globals.ParticleRandom;
        var velocityNormal = violenceVector.Direction;
        var angleRange = MathF.PI / 4f;

        var hitDirection = violenceVector.Direction.ToVector2();
        const float adaptionDot = 1f;
        // The spread added on top of the aimed direction grows as the hit gets less horizontal: an
        // XY length of 1 gives 0, an XY length of 0.6 gives 0.3, and a purely vertical direction
        // (XY length 0) gives 0.75.
        var extraRandomStrength = (adaptionDot - hitDirection.Length()) * 0.75f;

        for (var i = 0; i < maxFrames; i++)
        {
            // Example: baseVelocity 30, ViolencePercentage 0.5 and nScaleMod 1 give a speed
            // between 75 and 120.
            var velocityLength = random.NextFloat(5f, 8f) * baseVelocity * violenceVector.ViolencePercentage * nScaleMod;

            // Tilts the direction up to 45 degrees either way around Z and then X, so parts fan
            // out around the hit direction.
            var rotation = Matrix.CreateRotationZ(random.NextFloat(-angleRange, angleRange))
                           * Matrix.CreateRotationX(random.NextFloat(-angleRange, angleRange));

            Vector3.Transform(ref velocityNormal, ref rotation, out var velocity);

            //Less diversity based on z and y position to make it more coherent
            velocity += random.NextVector3() * extraRandomStrength;

            velocity *= velocityLength;

            // Each part starts one frame step (Fdt) along its path from the entity, plus a small
            // random jitter and up to 16 units of extra height, so the parts do not all spawn on
            // one point.
            var startPosition = entity.Position + velocity * entity.Fdt + random.NextVector3();
            startPosition.Z += random.NextFloat(0f, 16f);

            // Part i draws sheet frame i + frameOffset, so numParticles frames from frameOffset
            // onward are used; the tint follows the entity color.
            var drawable = new Drawable
            {
                Sprite = partsSpriteSheet,
                Frame = i + frameOffset,
                Offset = spriteOffset,
                Vertical = drawAsVerticalPlane,
                Color = entity.Color.ToVector4(),
                SortOffset = 0.0f
            };

            var particleIndex = ParticleHelper.SpawnBouncyPushableParticle(startPosition, velocity, ref drawable);

            // The roll test compares the loop index i, not the drawn frame, so with a nonzero
            // frameOffset rollFrame and rollingFrames refer to positions in this loop.
            if (i == rollFrame || rollingFrames != null && rollingFrames.Contains(i))
            {
                // Rolling parts are raised 8 units, get strong ground friction and take their roll
                // radius from the sprite offset's Y.
                ParticleSystem.Mask[particleIndex] |= ParticleMasks.Roll;
                ParticleSystem.Position[particleIndex].Vector.Z += 8f;
                ParticleSystem.Friction[particleIndex] = new Friction
                {
                    GroundFriction = 200f
                };

                ParticleSystem.Roll[particleIndex] = new RollComponent
                {
                    RollRadius = spriteOffset.Y
                };
            }
        }
    }

    /// <summary>
    /// Hides the entity and replaces it with maxParts white-tinted parts using frames 0 to
    /// maxParts-1; unlike SpawnDeathParts it draws from Globals.Random and rotates only around Z.
    /// </summary>
    public static void SyncExplodeAsParts(EntityWrapper entity, DamageResult lastDamageResult, float baseVelocity, float velocityLengthMin, float velocityLengthMax, SpriteSheet partsSpriteSheet, int maxParts, Vector3 spriteOffset, bool drawAsVerticalPlane)
    {
        var violenceVector = lastDamageResult.GetViolenceVector(entity.MaxHealth);
        // Any direction with X or Y below 0.3, including every negative one, is swapped for a
        // fixed up-and-sideways vector at half violence, so in those cases the burst always leans
        // the same way.
        if (violenceVector.Direction.X < 0.3f || violenceVector.Direction.Y < 0.3f)
        {
            violenceVector = new ViolenceVector
            {
                Direction = new Vector3(0.3f, 0.3f, 1),
                ViolencePercentage = 0.5f
            };
        }

        // Clearing both renderer flags together with Render3D stops the entity itself from drawing
        // while its parts fly.
        entity.MaskRef.RemoveFlag(Component.Renderer | Component.Renderer3D);

        //Hide entity
        entity.Render3D = false;

        //Spawn fake parts instead
        var random = Globals.Random;
        var velocityNormal = violenceVector.Direction;
        var angleRange = MathF.PI / 4f;

        for (var i = 0; i < maxParts; i++)
        {
            var latitude = random.NextDouble(0, Math.PI * 2);
            // Here the speed is a vector: a random horizontal length along a random heading, plus
            // an upward 10 to 40 scaled by violence (5 to 20 with the fallback's 0.5).
            var velocityLength = random.NextFloat(velocityLengthMin, velocityLengthMax) * new Vector3((float) Math.Cos(latitude), (float) Math.Sin(latitude), 0f) + Vector3.UnitZ * random.NextFloat(10f, 40) * violenceVector.ViolencePercentage;

            var rotation = Matrix.CreateRotationZ(random.NextFloat(-angleRange, angleRange));

            Vector3.Transform(ref velocityNormal, ref rotation, out var velocity);

            // This is a component-wise product. The Z rotation leaves Z unchanged, so with the
            // fallback direction the upward term keeps its full size, while the horizontal terms
            // are scaled by the rotated X and Y.
            velocity *= velocityLength;

            var startPosition = entity.Position + velocity * entity.Fdt + random.NextVector3();
            startPosition.Z += random.NextFloat(0f, 16f);

            var drawable = new Drawable
            {
                Sprite = partsSpriteSheet,
                Frame = i,
                Offset = spriteOffset,
                Vertical = drawAsVerticalPlane,
                Color = Vector4.One,
                SortOffset = 0.0f
            };

            ParticleHelper.SpawnBouncyPushableParticle(startPosition, velocity, ref drawable);
        }
    }

    /// <summary>
    /// Settings for the DeathPartsArgs overload of SpawnDeathParts. An unset MinFrames means 2 and
    /// an unset MaxFrames means every frame of the sheet. RollFrame and RollFrames are spawned
    /// first as rolling parts and excluded from the rest, and the two vertical flags choose plane
    /// and offset separately for rolling and non-rolling parts. RandomizeFrames picks the remaining
    /// frames in shuffled order instead of counting up from 0.
    /// </summary>
    public struct DeathPartsArgs
    {
        public SpriteSheet PartsSpriteSheet;
        public float BaseVelocity;
        public int? MinFrames;
        public int? MaxFrames;
        public int? RollFrame;
        public int[]? RollFrames;

        public bool DrawRollParticlesVertically;
        public bool DrawNonRollParticlesVertically;

        public bool RandomizeFrames;

        public Vector3? HorizontalParticleOffset;
        public Vector3? VerticalParticleOffset;
    }

    /// <summary>
    /// Spawns entity particles off screen to play a scene.
    /// Use this in combination with a Sync or Remove
    /// </summary>
    public static void SpawnDeathParts(DeathPartsArgs args, EntityWrapper entity, DamageResult damageResult, string? palettePath, int paletteRow)
    {
        var parts = args.PartsSpriteSheet;
        if (parts is null)
        {
            return;
        }

        // Every cell of the sheet counts as a frame; for example, 4 columns by 2 rows gives frames
        // 0 to 7.
        var totalFrames = parts.ColumnCount * parts.RowCount;

        // How many parts to spawn depends on the damage type: blood-like types give 75% of max (at
        // least min), impact-like types give only min, and the rest give max (the hit kinds that no
        // name here folds onto, a sword's, an arrow's, a blunt or piercing hit, among them).
        int GetPartsAmount()
        {
            // With the defaults on an 8-frame sheet, blood-like types give max(6, 2) = 6,
            // spark-like types give 2 and the others 8; with MaxFrames 2 a blood hit gives
            // max(1.5, 2) = 2.
            var minFrames = args.MinFrames ?? 2;
            var maxFrames = args.MaxFrames ?? totalFrames;
            
            return damageResult switch
            {
                null => maxFrames,
                { DamageVfx.Type: DamageVfxType.Blood or DamageVfxType.BloodNoDecal or DamageVfxType.Burn or DamageVfxType.Poison or DamageVfxType.Shock or DamageVfxType.Acid or DamageVfxType.Slime } => (int) Math.Max(maxFrames * 0.75f, minFrames),
                { DamageVfx.Type: DamageVfxType.Spark or DamageVfxType.Explosion or DamageVfxType.Pure } => minFrames,
                { DamageVfx.Type: DamageVfxType.Heal or DamageVfxType.Freeze or DamageVfxType.Edge } => maxFrames,
                _ => maxFrames
            };
        }

        var partAmount = GetPartsAmount();
        // A MaxFrames of 0, or a MinFrames of 0 on a spark-like hit, ends here with no parts.
        if (partAmount <= 0)
        {
            return;
        }

        // Row 0 keeps the original sheet; any other row swaps in a cached recolored copy built
        // from the palette.
        if (palettePath is not null && paletteRow != 0)
        {
            parts = Entities.SpriteSheetPaletteCache.Get(parts, palettePath, paletteRow);
        }

        var violenceVector = damageResult.GetViolenceVector(entity.MaxHealth);

        var random = Globals.ParticleRandom;
        var velocityNormal = violenceVector.Direction;
        const float angleRange = MathF.PI / 4f;

        const float adaptionDot = 1f;
        // Same spread formula as the first overload, but this overload has no extra speed scale.
        var extraRandomStrength = (adaptionDot - violenceVector.Direction.ToVector2().Length()) * 0.75f;

        var baseVelocity = args.BaseVelocity;
        // Horizontal parts default to an offset of half a unit on Y. Vertical parts default to 3
        // on Y and are raised by half the sprite height. The chosen offset's Y also becomes the
        // roll radius below.
        var horizontalOffset = args.HorizontalParticleOffset ?? new(0, 0.5f, 0f);
        var verticalOffset = args.VerticalParticleOffset ?? new(0, 3, parts.SpriteHeight / 2.0f);
        
        // Spawns one part with the given frame; roll selects the vertical flag and offset for
        // rolling or non-rolling parts and adds the rolling setup.
        void SpawnParticle(int frame, bool roll)
        {
            var velocityLength = random.NextFloat(5f, 8f) * baseVelocity * violenceVector.ViolencePercentage;

            var rotation = Matrix.CreateRotationZ(random.NextFloat(-angleRange, angleRange))
                           * Matrix.CreateRotationX(random.NextFloat(-angleRange, angleRange));

            Vector3.Transform(ref velocityNormal, ref rotation, out var velocity);

            //Less diversity based on z and y position to make it more coherent
            velocity += random.NextVector3() * extraRandomStrength;

            velocity *= velocityLength;

            var startPosition = entity.Position + velocity * entity.Fdt + random.NextVector3();
            startPosition.Z += random.NextFloat(0f, 16f);

            var vertical = roll ? args.DrawRollParticlesVertically : args.DrawNonRollParticlesVertically;
            var offset = vertical ? verticalOffset : horizontalOffset;

            var drawable = new Drawable
            {
                Sprite = parts,
                Frame = frame,
                Offset = offset,
                Vertical = vertical,
                Color = entity.Color.ToVector4(),
                SortOffset = 0.0f
            };

            var particleIndex = ParticleHelper.SpawnBouncyPushableParticle(startPosition, velocity, ref drawable);

            if (roll)
            {
                ParticleSystem.Mask[particleIndex] |= ParticleMasks.Roll;
                ParticleSystem.Position[particleIndex].Vector.Z += 8f;
                // Tilts a rolling part slightly toward its horizontal travel: 0.1 for positive X
                // velocity, -0.1 for negative, 0 when X is zero.
                ParticleSystem.Position[particleIndex].Angle = MathF.Sign(velocity.X) * 0.1f;

                ParticleSystem.Friction[particleIndex] = new Friction
                {
                    GroundFriction = 200f
                };

                ParticleSystem.Roll[particleIndex] = new RollComponent
                {
                    RollRadius = offset.Y
                };
                // Bounciness 0 keeps rolling parts on the ground instead of bouncing.
                ParticleSystem.Collision[particleIndex].Bounciness = 0.0f;
            }
        }

        // The blocked list is static and shared, so it is cleared before this call records its own
        // rolling frames.
        ReuseBlockedFrameList.Clear();

        // Rolling frames are spawned first and each one uses up one of partAmount, so a count of 1
        // yields only the RollFrame part.
        if (args.RollFrame is { } rollFrame)
        {
            SpawnParticle(rollFrame, true);
            ReuseBlockedFrameList.Add(rollFrame);
            partAmount--;
            
            if (partAmount <= 0)
            {
                return;
            }
        }

        if (args.RollFrames is { } rollFrames)
        {
            foreach (var frame in rollFrames)
            {
                SpawnParticle(frame, true);
                ReuseBlockedFrameList.Add(frame);
                partAmount--;
                if (partAmount <= 0)
                {
                    return;
                }
            }
        }

        // Fills the shared frame list with every frame not already used as a rolling frame,
        // shuffles it, and spawns the first partAmount, capped at how many frames remain.
        if (args.RandomizeFrames)
        {
            ReuseFrameList.Clear();
            for (var i = 0; i < totalFrames; i++)
            {
                if (ReuseBlockedFrameList.Contains(i))
                {
                    continue;
                }
                ReuseFrameList.Add(i);
            }

            if (ReuseFrameList.Count == 0)
            {
                return;
            }

            random.Shuffle(CollectionsMarshal.AsSpan(ReuseFrameList));
            
            partAmount = Math.Min(ReuseFrameList.Count, partAmount);

            for (var i = 0; i < partAmount; i++)
            {
                SpawnParticle(ReuseFrameList[i], false);
            } 
        }
        else
        {
            // Walks frames from 0 upward, raising the loop bound once per blocked frame so the
            // number of non-rolling parts stays the same; for example, partAmount 3 with frame 1
            // blocked spawns frames 0, 2 and 3.
            for (var i = 0; i < partAmount; i++)
            {
                if (ReuseBlockedFrameList.Contains(i))
                {
                    partAmount++;
                    continue;
                }
                SpawnParticle(i, false);
            }
        }
    }

    /// <summary>
    /// Scratch lists reused across calls instead of allocating per death; their contents matter
    /// only during a single call.
    /// </summary>
    private static readonly List<int> ReuseFrameList = new();
    private static readonly List<int> ReuseBlockedFrameList = new();
}
