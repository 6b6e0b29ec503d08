/*
 * Picks the one entity that a grabbing entity may take hold of, searching either a strip ahead of
 * it or a circle around it. Both searches ask the entity system for candidates within a 16-unit
 * band above the grabber's Z and drop the grabber itself and any entity missing from
 * GameState.Entities. They keep only candidates whose vertical extent meets that band, choose the
 * nearest, and only then test whether that one may be attached. The two static lists are scratch
 * buffers shared by both methods and cleared before each use.
 */
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Components;
using Shared.Entity;
using DorleZa.Shared.Models;

namespace Calratec.Entities.PlayerState;

public static class GrabActionHelper
{
    private static readonly List<EntityWrapper> GrabTestList = [];
    private static readonly List<EntityWrapper> EntityReuseList = [];
    
    /// <summary>
    /// Vertical reach above the grabber's Z, used both in the area queries and in the overlap
    /// tests.
    /// </summary>
    private const float HeightTolerance = 16F;

    /// <param name="directionVector">Not normalized, this is the direction of grab</param>
    /// <param name="mustBePushPull">Whether the entity must be pushable or pullable</param>
    /// <returns>If there is an entity immediately in front of the player</returns>
    public static EntityWrapper? TryGrabAction(EntityWrapper grabbingEntity,
        Vector2 directionVector, float collisionLength, bool mustBePushPull, bool mustBeCarriable)
    {
        // Scales the sideways offset of the strip on each side of the grab line: a third of the
        // grabber's bounding-box width.
        float halfWidth = grabbingEntity.Shape.BoundingBox.Width / 3f;
        // Normalized so the strip length and the closest-point offset do not depend on the
        // length of directionVector.
        Vector2 directionVectorNormalized = directionVector.NormalizeReturnSafe();
        Vector2 perpendicular = directionVector.ToNormalDirection() * halfWidth;
        
        // Corners of a strip that runs collisionLength along the grab direction from the grabber's
        // centre and is offset by perpendicular to either side. It is built at the origin and
        // moved to the grabber's position on the next line.
        RectangleF grabCollisionArea = new RectangleF(perpendicular,
            perpendicular + directionVectorNormalized * collisionLength,
            -perpendicular + directionVectorNormalized * collisionLength,
            -perpendicular);
        
        grabCollisionArea.Offset(grabbingEntity.Position2);
        
        // Cleared first because the same list is reused across calls.
        EntityReuseList.Clear();
        grabbingEntity.System.GetEntitiesTouchingRectangleArea(grabCollisionArea, grabbingEntity.Position.Z,
            grabbingEntity.Position.Z + HeightTolerance, EntityReuseList);
        
        GrabTestList.Clear();
        foreach (var en in EntityReuseList)
        {
            // Also skips entities flagged NoEntityCollision and any entity that shares a
            // collision-group bit with the grabber. For example, masks 0b0110 and 0b0100 share a
            // bit, so that entity is skipped.
            if (grabbingEntity.Equals(en) ||
                !GameState.Entities.ContainsKey(en.Id) ||
                en.NoEntityCollision ||
                (en.CollisionGroupMask & grabbingEntity.CollisionGroupMask) != 0)
            {
                continue;
            }
            
            // if entity is 3D, Z axis is also taken into account
            float otherEntityZ = en.PositionZ;
            float otherEntityHeight3D = en.Shape.Height3D;
            // Trimming the top excludes an entity whose top sits exactly at the grabber's Z. With
            // otherZ 0, height 16 and grabber Z 16, the ranges are [0, 15.5] and [16, 32], which
            // do not meet.
            if (IntervalHelper.IntervalOverlap(
                    grabbingEntity.Position.Z, grabbingEntity.Position.Z + HeightTolerance, // Height tolerance is taken into account
                    otherEntityZ, otherEntityZ + otherEntityHeight3D - 0.5f // 0.5 pixels less than top of stuff intentionally
                )
               )
            {
                GrabTestList.Add(en);
            }
        }

        if (GrabTestList.Count == 0)
        {
            return null;
        }

        // determine closest result
        EntityWrapper entityToTest = GrabTestList[0];
        // Nearness is measured from the candidate's near side: its position minus half its size,
        // scaled per axis by the direction. Grabbing along (1, 0), a 32-wide box is measured from
        // 16 units back towards the grabber.
        Vector2 closestPos = entityToTest.Position2 - directionVectorNormalized *
            new Vector2(entityToTest.Shape.BoundingBox.Width, entityToTest.Shape.BoundingBox.Height) / 2;
        foreach (var en in GrabTestList.Skip(1))
        {
            Vector2 possibleClosest = en.Position2 - directionVectorNormalized *
                new Vector2(en.Shape.BoundingBox.Width, en.Shape.BoundingBox.Height) / 2;;
            if (Vector2.Distance(possibleClosest, grabbingEntity.Position2) <
                Vector2.Distance(closestPos, grabbingEntity.Position2))
            {
                entityToTest = en;
                closestPos = possibleClosest;
            }
        }
        
        // check components of the entity for ability to attach
        if (!grabbingEntity.System.Mask[entityToTest.Eid].HasFlags(Component.ItemInformation))
        {
            return null;
        }
        
        // These checks see only the nearest candidate, so if it fails one the result is null even
        // when a farther candidate would pass.
        if (mustBePushPull && !entityToTest.Pushable && !entityToTest.Pullable)
        {
            return null;
        }
        
        if (mustBeCarriable && !entityToTest.Carriable)
        {
            return null;
        }
        
        // Rejects an entity that is mid-throw or already has a carrier.
        if (entityToTest.System.Movable[entityToTest.Eid].IsThrown)
        {
            return null;
        }
        
        if (entityToTest.System.Movable[entityToTest.Eid].CarrierId != null)
        {
            return null;
        }
        
        return entityToTest;
    }

    /// <summary>
    /// Circle variant: candidates must have ItemInformation and be Carriable before distance is
    /// considered, and NoEntityCollision and collision groups are not checked. Nearness is measured
    /// centre to centre, and CanAttach makes the final decision on the nearest candidate only.
    /// </summary>
    public static EntityWrapper? TryPlayerGrabActionProximity(EntityWrapper grabbingEntity, float radius)
    {
        List<EntityWrapper> entities = grabbingEntity.System.GetEntitiesTouchingCircleArea(grabbingEntity.Position2,
            radius, grabbingEntity.Position.Z, grabbingEntity.Position.Z + HeightTolerance);
        
        GrabTestList.Clear();
        foreach (var en in entities)
        {
            if (grabbingEntity.Equals(en) ||
                !GameState.Entities.ContainsKey(en.Id) ||
                !grabbingEntity.System.Mask[en.Eid].HasFlags(Component.ItemInformation) ||
                !en.Carriable)
            {
                continue;
            }
            
            // if entity is 3D, Z axis is also taken into account
            float otherEntityZ = en.PositionZ;
            var shape = en.Shape;
            float otherEntityHeight3D = shape.Height3D;
            if (IntervalHelper.IntervalOverlap(
                    grabbingEntity.Position.Z, grabbingEntity.Position.Z + HeightTolerance, // Height tolerance is taken into account
                    otherEntityZ, otherEntityZ + otherEntityHeight3D - 0.5f // 0.5 pixels less than top of stuff intentionally
                )
               )
            {
                GrabTestList.Add(en);
            }
        }

        if (GrabTestList.Count == 0)
        {
            return null;
        }

        // determine closest result
        EntityWrapper entityToTest = GrabTestList[0];
        Vector2 closestPos = entityToTest.Position2;
        foreach (var en in GrabTestList.Skip(1))
        {
            Vector2 possibleClosest = en.Position2;
            if (Vector2.Distance(possibleClosest, grabbingEntity.Position2) <
                Vector2.Distance(closestPos, grabbingEntity.Position2))
            {
                entityToTest = en;
                closestPos = possibleClosest;
            }
        }

        if (!grabbingEntity.CanAttach(entityToTest, false, true))
        {
            return null;
        }
        
        return entityToTest;
    }
}
