using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using System;
using System.Collections.Generic;

namespace Shared.Collision
{
    /// <summary>
    /// Helper class that has functions to make collision easier. 
    /// Used in the Game project.
    /// The grouping functions can have a queryFast function the signature of this functions is:
    /// <code>
    /// void QueryFast(RectangleF subspace, ref Action&lt;T&gt; onEachData)
    /// </code>
    /// </summary>
    public static class CollisionHelper
    {
        /// <summary>
        /// Returns all the collisions data of the shape vs the collision set.
        /// </summary>
        /// <param name="position">The "global" position of the shape.</param>
        /// <param name="shape">The shape that will be tested against the collision set.</param>
        /// <param name="mask">The mask used in the collision test.</param>
        /// <param name="stepHeight"> A step height in which collisions above the shape can be ignored (if you step on a tile).</param>
        /// <param name="resultList"> The resulting collision data.</param>
        /// <param name="offset">Offset of the collision grouping system used for the CollisionSpecialGroup. This is used to cut the tiles into smaller chunks for better performance.</param>
        /// <param name="query"> The tiles to tes t against. Usually tree.Query(box, mask). This function is guaranteed to return only collisionspecialgroupleafs :) Null can not be accepted in this function. Use an empty enumerable instead. If it is an empty enumerable, this function has no effect. </param>
        public static void GetAllCollisions<T>(Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> resultList, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            Vector2 globalTransformShape = position.ToVector2() + shape.Offset;
            foreach (CollisionSpecialGroupLeaf data in query)
            {
                // A tile counts only when its mask shares no bit with the given mask. The tile's
                // top is lowered by stepHeight, so a tile whose top is no more than stepHeight
                // above the shape's bottom does not block it.
                if ((data.Mask & mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(position.Z, position.Z + shape.Height3D, data.Z, data.Z + data.Shape.Height3D - stepHeight)
                    && data.Shape.BoundingBox.Overlaps(data.Position + offset, shape.BoundingBox, globalTransformShape))
                {
                    // The tile position is passed relative to the shape's global position.
                    CollisionData collision = data.Shape.GetCollision(data.Position + offset - globalTransformShape, shape);
                    if (collision.Collision)
                    {
                        collision.Data = data;
                        resultList.Add(collision);
                    }
                }
            }
        }

        /// <summary>
        /// Returns all the collisions data of the shape vs the collision set.
        /// </summary>
        /// <param name="position">The "global" position of the shape.</param>
        /// <param name="currentPosToPreviousPos">The difference between the current and previous position.</param>
        /// <param name="shape">The shape that will be tested against the collision set.</param>
        /// <param name="mask">The mask used in the collision test.</param>
        /// <param name="stepHeight"> A step height in which collisions above the shape can be ignored (if you step on a tile).</param>
        /// <param name="resultList"> The resulting collision data.</param>
        /// <param name="offset">Offset of the collision grouping system used for the CollisionSpecialGroup. This is used to cut the tiles into smaller chunks for better performance.</param>
        /// <param name="query"> The tiles to tes t against. Usually tree.Query(box, mask). This function is guaranteed to return only collisionspecialgroupleafs :) Null can not be accepted in this function. Use an empty enumerable instead. If it is an empty enumerable, this function has no effect. </param>
        public static void GetAllCollisions<T>(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> resultList, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            // Same as the first overload, but the movement since the previous position is also
            // passed to the shape test.
            Vector2 globalTransformShape = position.ToVector2() + shape.Offset;
            foreach (CollisionSpecialGroupLeaf data in query)
            {
                if ((data.Mask & mask) == CollisionMasks.None 
                    && IntervalHelper.IntervalOverlap(position.Z, position.Z + shape.Height3D, data.Z, data.Z + data.Shape.Height3D - stepHeight)
                    && data.Shape.BoundingBox.Overlaps(data.Position + offset, shape.BoundingBox, globalTransformShape))
                {
                    CollisionData collision = data.Shape.GetCollision(data.Position + offset - globalTransformShape, currentPosToPreviousPos, shape);
                    if (collision.Collision)
                    {
                        collision.Data = data;
                        resultList.Add(collision);
                    }
                }
            }
        }

        /// <summary>
        /// Returns if the shape is colliding with the collision set.
        /// </summary>
        /// <param name="position">The "global" position of the shape.</param>
        /// <param name="z">The z position of the shape. Note, it is z tiles in the wrong direction.</param>
        /// <param name="shape">The shape that will be tested against the collision set.</param>
        /// <param name="mask">The mask used in the collision test.</param>
        /// <param name="offset">Offset of the collision grouping system used for the CollisionSpecialGroup. This is used to cut the tiles into smaller chunks for better performance.</param>
        /// <param name="query"> The tiles to tes t against. Usually tree.Query(box, mask). This function is guaranteed to return only collisionspecialgroupleafs :) Null can not be accepted in this function. Use an empty enumerable instead. If it is an empty enumerable, this function has no effect. </param>
        public static CollisionData CheckProjectileVsTerrainCollision<T>(Vector2 position, float z, CollisionShape shape, CollisionMasks mask, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            Vector2 globalTransformShape = position + shape.Offset;

            // Returns the first hit in query order, not the deepest one. Unlike GetAllCollisions
            // there is no step height, so the full tile height counts.
            foreach (CollisionSpecialGroupLeaf data in query)
            {
                if ((data.Mask & mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(z, z + shape.Height3D, data.Z, data.Z + data.Shape.Height3D)
                    && data.Shape.BoundingBox.Overlaps(data.Position + offset, shape.BoundingBox, globalTransformShape))
                {
                    CollisionData collision = data.Shape.GetCollision(data.Position + offset - globalTransformShape, shape);
                    if (collision.Collision)
                    {
                        return collision;
                    }
                }
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Returns if the shape is colliding with the collision set.
        /// </summary>
        /// <param name="position">The "global" position of the shape.</param>
        /// <param name="z">The z position of the shape. Note, it is z tiles in the wrong direction.</param>
        /// <param name="shape">The shape that will be tested against the collision set.</param>
        /// <param name="mask">The mask used in the collision test.</param>
        /// <param name="offset">Offset of the collision grouping system used for the CollisionSpecialGroup. This is used to cut the tiles into smaller chunks for better performance.</param>
        /// <param name="query"> The tiles to tes t against. Usually tree.Query(box, mask). This function is guaranteed to return only collisionspecialgroupleafs :) Null can not be accepted in this function. Use an empty enumerable instead. If it is an empty enumerable, this function has no effect. </param>
        public static bool CheckForTerrainCollision<T>(Vector2 position, float z, CollisionShape shape, CollisionMasks mask, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            Vector2 globalTransformShape = position + shape.Offset;

            // Stops at the first tile whose full test hits, so the order of the query does not
            // change the result.
            foreach (CollisionSpecialGroupLeaf data in query)
            {
                if ((data.Mask & mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(z, z + shape.Height3D, data.Z, data.Z + data.Shape.Height3D)
                    && data.Shape.BoundingBox.Overlaps(data.Position + offset, shape.BoundingBox, globalTransformShape)
                    && data.Shape.GetCollision(data.Position + offset - globalTransformShape, shape).Collision)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the position according to the velocity into the shape defined by the collision rules above.
        /// This wont check for different z levels, so just move within the potential same collisiontree.
        /// This should be done continuously at small steps. 
        /// Otherwise it is possible to skip across the shape without collision being detected.
        /// </summary>
        public static void CheckParticlesVsTerrainCollision<T>(
            ref Vector2 position, 
            ref Vector3 velocity, 
            Vector2 nextPosition, 
            float z, 
            CollisionMasks mask, 
            CollisionShape collisionShape,
            Vector2 offset, 
            T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            // Overlap is tested at nextPosition, but the push is applied to the current position.
            Vector2 globalTransformShape = nextPosition + collisionShape.Offset;
            CollisionRules rules = CollisionRuleSet.ParticleTerrainRules;
            foreach (CollisionSpecialGroupLeaf tile in query)
            {
                if ((mask & tile.Mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(z, z + collisionShape.Height3D, tile.Z, tile.Z + tile.Shape.Height3D)
                    && tile.Shape.BoundingBox.Overlaps(tile.Position + offset, collisionShape.BoundingBox, globalTransformShape))
                {
                    Vector2 globalTransformed = position + collisionShape.Offset;
                    // The tile position is relative to the next position, matching what
                    // ResolveCollision expects.
                    CollisionHandler.ResolveCollision(ref globalTransformed, ref velocity, globalTransformShape, tile.Position + offset - globalTransformShape, tile.Shape, collisionShape, rules);
                    // Each tile resolves in turn, and each uses the position left by the tile
                    // before.
                    position = globalTransformed - collisionShape.Offset;
                }
            }
        }

        /// <summary>
        /// Resolves the velocity of the entity vs collision with the terrain
        /// If it ends up colliding with the terrain multiple moving problems may occur 
        /// , so we split the velocity into pieces and try the attempt many times to have less of moving problems.
        /// </summary>
        public static void CheckEntityVsTerrainCollisionInSteps(
            EntityWrapper wrapper,
            ref Vector2 position, 
            ref Vector3 velocity, 
            Vector2 nextPosition,
            float z, 
            CollisionMasks mask, 
            CollisionShape collisionShape,
            Vector2 offset, 
            AabbTree<CollisionSpecialGroupLeaf> tree)
        {
            Vector2 velocity2D = nextPosition - position;
            Vector2 globalTransformed = position + collisionShape.Offset;
            CollisionRules rules = CollisionRuleSet.TerrainRules;

            // A falling speed below -10 uses the real z so the entity can land on lower tiles;
            // otherwise z is raised by TerrainStepHeight so low tiles are walked over instead of
            // pushing the entity out.
            float currentZ = velocity.Z < -10f ? z : (z + wrapper.TerrainStepHeight);//if you step down onto something, this is needed otherwise it pushes the entity out of bounds in terrain needs to be similar enough. Hence a stepping height.

            // Splits the move so each step is at most a quarter of the shape width, with a cap of
            // 16 steps. For example, a width of 16 and a move of 40 gives 1 + 10 = 11 steps; a
            // move of 100 gives 26, capped to 16.
            int steps = 1 + (int)(4f * velocity2D.Length() / collisionShape.BoundingBox.Width);
            //we want to at least have 4 steps per tile this should handle the entity moving
            //this will help with entities not colliding with projectiles or special interactions with the world.

            steps = Math.Min(steps, 16);

            bool hasCollided = false;

            Vector2 lastPositionGlobalTransformed = globalTransformed;
            for (int i = 0; i < steps; i++)
            {
                if (velocity2D == default)
                {
                    break;
                }
                Vector2 globalTransformedLastTerrain = lastPositionGlobalTransformed;

                Vector2 reducedVelocity2D = velocity2D / steps;
                Vector3 newVelocity = new Vector3(reducedVelocity2D, 0);

                Vector2 globalTransformShape = globalTransformedLastTerrain + reducedVelocity2D;
                Vector3 offsetFromTiles = Vector3.Zero;

                RectangleF subSpace = collisionShape.GetBoundingBoxRectangle(globalTransformShape - offset);
                // The query area covers both the start and the end of the step, so a tile passed
                // over between them is still found.
                subSpace.Union(collisionShape.GetBoundingBoxRectangle(lastPositionGlobalTransformed - offset));

                foreach (var tile in tree.QueryFast(subSpace))
                {
                    if ((mask & tile.Mask) == CollisionMasks.None
                        && IntervalHelper.IntervalOverlap(currentZ, currentZ + collisionShape.Height3D, tile.Z, tile.Z + tile.Shape.Height3D)
                        && tile.Shape.BoundingBox.Overlaps(tile.Position + offset, collisionShape.BoundingBox, globalTransformShape))
                    {
                        // Kept so TerrainCollision gets the step velocity as it was before this
                        // tile changed it.
                        Vector3 reducedVelocityBefore = newVelocity;
                        if (CollisionHandler.ResolveCollision(ref globalTransformedLastTerrain, ref newVelocity, globalTransformShape, tile.Position + offset - globalTransformShape, tile.Shape, collisionShape, rules))
                        {
                            hasCollided = true;
                            // Reports each hit tile with the full velocity by ref, so the entity
                            // system can change it during the loop.
                            wrapper.System.TerrainCollision(wrapper.Eid, reducedVelocityBefore, ref velocity);
                        }
                        // Collects how much the rules changed this step's velocity, summed over
                        // all tiles hit in the step.
                        offsetFromTiles += newVelocity - reducedVelocityBefore;
                    }
                }

                // Only the displacement the resolver applied to the start point is added to
                // position; the step's own travel is added through lastPositionGlobalTransformed.
                position += globalTransformedLastTerrain - lastPositionGlobalTransformed;

                Vector2 tileAdjust = offsetFromTiles.ToVector2();

                // The per-step change is scaled back up to the whole move, so later steps, which
                // divide by steps again, use the adjusted velocity.
                velocity2D += tileAdjust * steps;

                // Rebuilt from the corrected position plus i + 1 steps of the adjusted velocity,
                // rather than added step by step as in the movable object version.
                lastPositionGlobalTransformed = (position + collisionShape.Offset) + (velocity2D / steps) * (i + 1);

                // Stops early once the remaining motion is almost zero, for example when pushed
                // head on into a wall.
                if (velocity2D.LengthSquared() < 0.0001f)
                {
                    break;
                }
            }

            // Velocity is rewritten only after a hit, converting the adjusted per-frame move back
            // to units per second through Fdt. Fdt must be nonzero. Knockback is halved on terrain
            // impact.
            if (hasCollided)
            {
                float inverseDt = 1 / wrapper.Fdt;
                velocity.X = velocity2D.X * inverseDt;
                velocity.Y = velocity2D.Y * inverseDt;
                if (wrapper.Mask.HasFlags(Component.Knockback)) wrapper.KnockbackVelocity *= 0.5f;
            }
        }

        /// <summary>
        /// Interacts based on CollisionRuleSet.TerrainRules i.e., moving only.
        /// </summary>
        public static void CheckEntityVsTerrainCollisionNormal<T>(EntityWrapper wrapper, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, 
            CollisionMasks mask, CollisionShape collisionShape, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            Vector2 globalTransformShape = nextPosition + collisionShape.Offset;
            CollisionRules rules = CollisionRuleSet.TerrainRules;
            // The same fall threshold and step height as the stepped version.
            float currentZ = velocity.Z < -10f ? z : (z + wrapper.TerrainStepHeight);//see previous funciton
            foreach (CollisionSpecialGroupLeaf tile in query)
            {              
                if ((mask & tile.Mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(currentZ, currentZ + collisionShape.Height3D, tile.Z, tile.Z + tile.Shape.Height3D)
                    && tile.Shape.BoundingBox.Overlaps(tile.Position + offset, collisionShape.BoundingBox, globalTransformShape))
                {
                    // Kept before resolving so TerrainCollision sees the velocity from before the
                    // hit.
                    Vector3 globalTransformVelocity = velocity;
                    Vector2 globalTransformed = position + collisionShape.Offset;
                    bool terrainHit = CollisionHandler.ResolveCollision(ref globalTransformed, ref velocity, globalTransformShape, tile.Position + offset - globalTransformShape, tile.Shape, collisionShape, rules);
                    position = globalTransformed - collisionShape.Offset;
                    if(terrainHit) wrapper.System.TerrainCollision(wrapper.Eid, globalTransformVelocity, ref velocity);
                }
            }
        }

        /// <summary>
        /// This is for dynamic stuff to run into into the terrain i.e., the nudge (each step the whole velocity) and separate based rule set.
        /// </summary>
        public static void CheckMovableObjectVsTerrainCollisionInSteps(float dt,
            ref Vector2 position,
            ref Vector3 velocity,
            Vector2 nextPosition,
            float z,
            CollisionMasks mask,
            CollisionShape collisionShape,
            Vector2 offset,
            AabbTree<CollisionSpecialGroupLeaf> tree)
        {
            Vector2 velocity2D = nextPosition - position;
            Vector2 globalTransformed = position + collisionShape.Offset;
            CollisionRules rules = CollisionRuleSet.TerrainRules;

            // The same step count and 16 step cap as the entity version, without the union query
            // area or entity callbacks.
            int steps = 1 + (int)(4f * velocity2D.Length() / collisionShape.BoundingBox.Width);
            //we want to at least have 4 steps per tile this should handle the entity moving
            //this will help with entities not colliding with projectiles or special interactions with the world.

            steps = Math.Min(steps, 16);

            bool hasCollided = false;

            Vector2 lastPositionGlobalTransformed = globalTransformed;
            for (int i = 0; i < steps; i++)
            {
                if (velocity2D == default)
                {
                    break;
                }
                Vector2 globalTransformedLastTerrain = lastPositionGlobalTransformed;

                Vector2 reducedVelocity2D = velocity2D / steps;
                Vector3 newVelocity = new Vector3(reducedVelocity2D, 0);

                Vector2 globalTransformShape = globalTransformedLastTerrain + reducedVelocity2D;
                Vector3 offsetFromTiles = Vector3.Zero;

                // Only the end of each step is queried, unlike the entity version, which also
                // covers the start.
                RectangleF subSpace = collisionShape.GetBoundingBoxRectangle(globalTransformShape - offset);

                foreach (var tile in tree.QueryFast(subSpace))
                {
                    if ((mask & tile.Mask) == CollisionMasks.None
                        && IntervalHelper.IntervalOverlap(z, z + collisionShape.Height3D, tile.Z, tile.Z + tile.Shape.Height3D)
                        && tile.Shape.BoundingBox.Overlaps(tile.Position + offset, collisionShape.BoundingBox, globalTransformShape))
                    {
                        Vector3 reducedVelocityBefore = newVelocity;
                        if (CollisionHandler.ResolveCollision(ref globalTransformedLastTerrain, ref newVelocity, globalTransformShape, tile.Position + offset - globalTransformShape, tile.Shape, collisionShape, rules))
                        {
                            hasCollided = true;
                        }
                        offsetFromTiles += newVelocity - reducedVelocityBefore;
                    }
                }
                position += globalTransformedLastTerrain - lastPositionGlobalTransformed;

                Vector2 tileAdjust = offsetFromTiles.ToVector2();

                velocity2D += tileAdjust * steps;

                // The position advances step by step with the adjusted velocity.
                lastPositionGlobalTransformed += velocity2D / steps;

                if (velocity2D.LengthSquared() < 0.0001f)
                {
                    break;
                }
            }

            if (hasCollided)
            {
                // dt must be nonzero; after a hit the velocity becomes the adjusted move divided
                // by dt.
                float inverseDt = 1 / dt;
                velocity.X = velocity2D.X * inverseDt;
                velocity.Y = velocity2D.Y * inverseDt;
            }
        }

        /// <summary>
        /// Interacts based on CollisionRuleSet.TerrainRules i.e., moving only.
        /// </summary>
        public static void CheckMovableObjectVsTerrainCollisionNormal<T>(ref Vector2 position,
            ref Vector3 velocity, Vector2 nextPosition, float z, 
            CollisionMasks mask, CollisionShape collisionShape, Vector2 offset, T query) where T : class, IEnumerable<CollisionSpecialGroupLeaf>
        {
            Vector2 globalTransformShape = nextPosition + collisionShape.Offset;
            CollisionRules rules = CollisionRuleSet.TerrainRules;

            foreach (CollisionSpecialGroupLeaf tile in query)
            {
                if ((mask & tile.Mask) == CollisionMasks.None
                    && IntervalHelper.IntervalOverlap(z, z + collisionShape.Height3D, tile.Z, tile.Z + tile.Shape.Height3D)
                    && tile.Shape.BoundingBox.Overlaps(tile.Position + offset, collisionShape.BoundingBox, globalTransformShape))
                {
                    Vector2 globalTransformed = position + collisionShape.Offset;
                    // Here velocity itself is changed by the rules for every overlapping tile.
                    CollisionHandler.ResolveCollision(ref globalTransformed, ref velocity, globalTransformShape, tile.Position + offset - globalTransformShape, tile.Shape, collisionShape, rules);
                    position = globalTransformed - collisionShape.Offset;
                }
            }
        }
    }
}
