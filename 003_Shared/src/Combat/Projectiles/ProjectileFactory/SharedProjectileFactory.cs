/*
 * Builds projectiles in a ProjectileSystem's parallel component arrays and returns the slot index,
 * which is the projectile's id in every array. Each public Create method first calls
 * CreateProjectile. That call claims a slot and fills the parts common to all kinds from
 * BaseProjectileArgs. The Create method then adds its own collision shape or area data to that
 * same slot. Cone circles and line corners are offsets from the projectile's position, turned by
 * args.Angle.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Entity;

namespace Shared.Combat.Projectiles.ProjectileFactory;

public static class SharedProjectileFactory
{
    public static int CreateAreaOfEffectProjectile(ProjectileSystem projectileSystem, EntityWrapper? ownerEntity,
        BaseProjectileArgs args, AreaOfEffectProjectileArgs aoeProjArgs)
    {
        var projectileId = CreateProjectile(projectileSystem, ownerEntity, args);

        // Aoe sets both the Area and Position bits, so UpdateAoe picks this slot up. A TickTimer
        // of 0 makes the first area tick fire on the first update that processes the projectile.
        projectileSystem.Mask[projectileId].SetFlag(ProjectileMask.Aoe);
        
        projectileSystem.AoE[projectileId] = new AreaOfEffect
        {
            TickTimer = 0,
            TimeBetweenTicks = aoeProjArgs.TimeBetweenTicks,
            Height = aoeProjArgs.CollisionHeight,
            Radius = aoeProjArgs.CollisionCircleRadius,
            CanAffectEnvironment = aoeProjArgs.CanAffectEnvironment,
            ExplosiveKnockback = aoeProjArgs.ExplosiveKnockback
        };

        return projectileId;
    }
    
    public static int CreateConeProjectile(
        ProjectileSystem projectileSystem, EntityWrapper? ownerEntity,
        BaseProjectileArgs args, ConeProjectileArgs coneArgs)
    {
        var projectileId = CreateProjectile(projectileSystem, ownerEntity, args);

        
        var extraCollisions = new List<(Vector3, CollisionShape)>();

        var maxLength = coneArgs.Radius;
        var fullAngle = coneArgs.AngularWidth;
        var distanceOffset = coneArgs.DistanceOffset;

        // Circles only cover the length beyond DistanceOffset, because each one is pushed outward
        // by that offset along args.Angle.
        var maxLengthInCone = maxLength - distanceOffset;

        var halfAngle = fullAngle / 2;
        
        //Bounding circle diameter
        var boundingDiameter = MathF.Floor(MathHelper.Clamp(MathF.Sqrt(maxLengthInCone * maxLengthInCone * fullAngle) / 8, 6, 24));

        // The circle diameter is sqrt(length² · angle)/8, clamped to 6..24 and floored. For Radius
        // 40, AngularWidth 1 and no offset, 40/8 = 5 becomes 6. The circles keep smallRadius 3,
        // while spacing uses the 0.9-scaled 5.4, so neighbouring circles overlap.
        var boundingRadius = boundingDiameter / 2;
        var smallRadius = boundingRadius;
        
        boundingRadius *= 0.9f;
        boundingDiameter *= 0.9f;
        
        //Work out how many rows are needed
        var rows = (int)(maxLengthInCone / boundingDiameter);
        // There is always at least one row; the example gives (int)(40 / 5.4) = 7 rows.
        if (rows <= 0)
        {
            rows = 1;
        }

        // The leftover length is spread evenly over the rows: 2.2 / 7 ≈ 0.31 each in the example.
        var extraSpace = (maxLengthInCone % boundingDiameter) / rows;
        
        // The start index and the distance test inside both skip rows too close to the apex. In
        // the example, row 0 at 2.7 is below 5.4 and is skipped, while row 1 at about 8.41 is
        // kept.
        for (var i = (int)((boundingDiameter - 2 * distanceOffset) / (2 * boundingDiameter + extraSpace)); i < rows; i++)
        {
            var rowDistance = boundingRadius + i * (boundingDiameter + extraSpace);
            
            if (rowDistance >= boundingDiameter - distanceOffset)
            {
                
                // This is the arc length of the row, treating AngularWidth as radians, as Cos and
                // Sin do; 8.41 gives one column. A row with zero columns divides floats by zero
                // without an exception and places no circles.
                var thisRowWidth = rowDistance * fullAngle;
                //Work out how many columns are required
                var columns = (int)(thisRowWidth / boundingDiameter);

                var tempExtraSpace = (thisRowWidth % boundingDiameter) / columns;
                for (var j = 0; j < columns; j++)
                {
                    // Centres each circle in its share of the arc and maps that to an angle
                    // between args.Angle − halfAngle and args.Angle + halfAngle.
                    var offsetFraction = ((boundingRadius + j * (boundingDiameter + tempExtraSpace)) / thisRowWidth) * fullAngle + args.Angle - halfAngle;

                    var anglePos = new Vector3(
                        (float)Math.Cos(offsetFraction),
                        (float)Math.Sin(offsetFraction),
                        0);

                    anglePos *= rowDistance;
                    
                    anglePos += new Vector3((float)Math.Cos(args.Angle), (float)Math.Sin(args.Angle), 0) * distanceOffset;
                    
                    extraCollisions.Add((anglePos, new CollisionCircle(smallRadius) { Height3D = coneArgs.CollisionHeight } ));
                }

                // When more than 0.3 of a column is left over, one more circle goes on the far
                // edge at args.Angle + halfAngle. For row 1, 8.41 / 5.4 − 1 ≈ 0.56, so that row
                // gets the extra circle.
                if (thisRowWidth / boundingDiameter - columns > 0.3f)
                {
                    var offsetFraction = (1f * fullAngle) + args.Angle - halfAngle;
                    var anglePos = new Vector3(
                        (float)Math.Cos(offsetFraction),
                        (float)Math.Sin(offsetFraction),
                        0);
                    anglePos *= rowDistance;
                    anglePos += new Vector3((float) Math.Cos(args.Angle), (float) Math.Sin(args.Angle), 0) * distanceOffset;

                    extraCollisions.Add((anglePos, new CollisionCircle(smallRadius) { Height3D = coneArgs.CollisionHeight } ));
                }
            }
        }

        projectileSystem.Collision[projectileId].ExtraCollisions = extraCollisions;
        // The main shape is the shrunk bounding circle at the projectile's position; all other
        // coverage comes from ExtraCollisions.
        projectileSystem.Collision[projectileId].Shape = new CollisionCircle(boundingRadius) { Height3D = coneArgs.CollisionHeight };

        return projectileId;
    }

    /// <summary>
    /// NewProjectile sets no mask bit and treats only a None mask as free. The Position bit set
    /// here is therefore what reserves the slot. projectilePartIndex is stored only when a
    /// CastSpell is given.
    /// </summary>
    private static int CreateProjectile(ProjectileSystem projectileSystem, EntityWrapper? ownerEntity,
        BaseProjectileArgs args, short projectilePartIndex = 0)
    {
        var projectileId = projectileSystem.NewProjectile();
        
        projectileSystem.General[projectileId].MaxLifeLength = args.MaxProjectileLifeLength;

        projectileSystem.Mask[projectileId] |= ProjectileMask.Position;
        projectileSystem.Position[projectileId] = new Position
        {
            Angle = args.Angle,
            Vector = args.Position
        };
        if (ownerEntity != null)
        {
            // RelativeEntityPosition.X is applied along the owner's facing vector and Y along
            // forwardDir.ToNormalDirection(), so the offset turns with the owner. Z is added
            // unchanged.
            if (args.IsRelativeToEntityForward)
            {
                var forwardDir = ownerEntity.Direction.DirectionToVector2();
                var entityRelativePosition = args.RelativeEntityPosition.ToVector2();
                var rotatedRelativePosition = forwardDir * entityRelativePosition.X +
                                              forwardDir.ToNormalDirection() * entityRelativePosition.Y;
                projectileSystem.Position[projectileId].Vector =
                    args.Position + new Vector3(rotatedRelativePosition, args.RelativeEntityPosition.Z);
            }
            else
            {
                projectileSystem.Position[projectileId].Vector = args.Position + args.RelativeEntityPosition;
            }
        }

        if (args.CanHaveVelocity)
        {
            projectileSystem.Mask[projectileId] |= ProjectileMask.Velocity;
            projectileSystem.Velocity[projectileId] = new Velocity { Vector = args.Angle.AngleToVector3() * args.Velocity };
        }

        if (!args.IgnoreCollisions)
        {
            projectileSystem.Mask[projectileId] |= ProjectileMask.Collision;
            // The spell context's dictionary itself is stored, not a copy. Hit times that
            // ProjectileSystem writes later therefore go into that same dictionary.
            var whitelist = args.CastSpell?.Context.WhitelistEntities ?? new Dictionary<Guid, float>();
            if (ownerEntity != null)
            {
                // A negative time makes OnProjectileHitEntities skip that entity on every check of
                // a casted projectile, which keeps the owner out.
                whitelist[ownerEntity.Id] = -1;
            }

            projectileSystem.Collision[projectileId] = new ProjectileCollision
            {
                Whitelist = whitelist,
                IgnoreTerrain = args.IgnoreTerrain,
                MinimumTimeBetweenDamage = args.MinimumTimeBetweenDamage
            };
        }

        // The unrotated offset is stored here. UpdateMove then places the projectile at the
        // owner's position plus this offset each frame, replacing the position set above.
        if (args.AttachProjectileToEntity && ownerEntity != null)
        {
            projectileSystem.Mask[projectileId] |= ProjectileMask.Attachable;
            projectileSystem.Attachable[projectileId] = new Attachable
            {
                EntityOwnerId = ownerEntity.Id,
                RelativePosition = args.RelativeEntityPosition
            };
        }

        if (args.CastSpell != null)
        {
            projectileSystem.Mask[projectileId] |= ProjectileMask.Casted;
            projectileSystem.Cast[projectileId].Spell = args.CastSpell;
            projectileSystem.Cast[projectileId].ProjectilePartIndex = projectilePartIndex;
        }

        return projectileId;
    }

    public static int CreateLineProjectile(ProjectileSystem projectileSystem, EntityWrapper? ownerEntity,
        BaseProjectileArgs args, LineProjectileArgs lineArgs)
    {
        var projectileId = CreateProjectile(projectileSystem, ownerEntity, args);

        // This is a four-point placeholder; SetLineProjectileCollision overwrites every point
        // right after.
        var line = new CollisionPolygon(
        [
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(1, 1),
            new Vector2(0, 1)
        ]) { Height3D = lineArgs.CollisionHeight };

        projectileSystem.Collision[projectileId].Shape = line;
        SetLineProjectileCollision(line, lineArgs.Offset, lineArgs.Range, lineArgs.Width, args.Angle);

        return projectileId;
    }

    /// <summary>
    /// Reshapes a polygon in place into a rectangle of the given length along local X, with its
    /// width centred on offset.Y, then rotates it about the origin by angle. For offset (0,0),
    /// length 10, width 2 and angle 0, the corners are (0,−1), (10,−1), (10,1) and (0,1). Any shape
    /// that is not a CollisionPolygon is left untouched, and the collision box is refreshed only
    /// after all points are turned.
    /// </summary>
    public static void SetLineProjectileCollision(CollisionShape shape, Vector2 offset, float length,
        float width, float angle)
    {
        if (shape is not CollisionPolygon polyShape)
        {
            return;
        }

        var points = polyShape.Points;
        points[0] = new Vector2(offset.X, -width / 2 + offset.Y);
        points[1] = new Vector2(offset.X + length, -width / 2 + offset.Y);
        points[2] = new Vector2(offset.X + length, width / 2 + offset.Y);
        points[3] = new Vector2(offset.X, width / 2 + offset.Y);
        Matrix.CreateRotationZ(angle, out var matrix);
        for (var i = 0; i < points.Length; i++)
        {
            points[i].Transform(ref matrix, out points[i]);
        }

        shape.UpdateCollisionBox();
    }

    public static int CreateSingleProjectile(ProjectileSystem projectileSystem, EntityWrapper? ownerEntity,
        BaseProjectileArgs args, SingleProjectileArgs singleProjArgs, short projectilePartIndex = 0)
    {
        var projectileId = CreateProjectile(projectileSystem, ownerEntity, args, projectilePartIndex);

        ref var projectile = ref projectileSystem.Collision[projectileId];
        
        projectile.Shape = new CollisionCircle(singleProjArgs.CollisionCircleRadius)
        {
            Height3D = singleProjArgs.CollisionHeight
        };
        
        if (singleProjArgs.CollisionLength is { } length)
        {
            // A chain of same-sized circles extends the hitbox along the flight direction. There
            // are length / radius circles, spaced 1.3 radii apart, starting one radius ahead. For
            // radius 2 and length 10 that gives 5 circles at 2, 4.6, 7.2, 9.8 and 12.4. Capacity
            // equals the requested count, so it serves as the loop bound.
            projectile.ExtraCollisions =
                new List<(Vector3, CollisionShape)>((int)(length / singleProjArgs.CollisionCircleRadius));

            var direction = projectileSystem.Position[projectileId].Angle.AngleToVector3();
            for (var i = 0; i < projectile.ExtraCollisions.Capacity; i++)
            {
                var shift = (1.3f * i + 1) * direction * singleProjArgs.CollisionCircleRadius;
                projectile.ExtraCollisions.Add((shift,
                    new CollisionCircle(singleProjArgs.CollisionCircleRadius)
                    {
                        Height3D = singleProjArgs.CollisionHeight
                    }));
            }
        }

        return projectileId;
    }
}
