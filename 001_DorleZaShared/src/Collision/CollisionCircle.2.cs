using System;
using DorleZa.Shared.Entities;
using DorleZa.Shared.Helpers;
using GameHelper.Entities;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

/// <summary>
/// Circle shape centred on the entity position. Pairs it does not solve itself are handed to the
/// other shape, with the offset negated whenever the roles swap.
/// </summary>
public class CollisionCircle : CollisionShape
{
    public readonly float Diameter;

    public CollisionCircle(float diameter)
    {
        Diameter = diameter;
        // The box is computed once here, because Diameter is readonly and never changes after this
        // point.
        BoundingBox = CalculateBoundingBox();
    }

    protected override BoundingBox CalculateBoundingBox()
    {
        float halfDiameter = Diameter / 2;
        // The box is centred on the origin. For example, a diameter of 10 gives a 10 by 10 box
        // whose corner is at (-5, -5).
        return new BoundingBox(Diameter, Diameter, -halfDiameter, -halfDiameter);
    }

    public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition,
        CollisionShape entityCollision,
        Vector2 collisionVector, CollisionRules rules)
    {
        // Double dispatch: the entity shape receives this circle as a concrete type, so the
        // overload specific to the pair is chosen.
        return entityCollision.Collide(ref position, ref velocity, nextPosition, collisionVector, this, rules);
    }


    public override CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape)
    {
        return otherShape.GetCollision(collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle)
    {
        // Negating the offset keeps the geometry the same when the rectangle becomes the reference
        // shape.
        return rectangle.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle)
    {
        float sumRadius = Diameter / 2 + circle.Diameter / 2;
        // Touching exactly at a distance equal to the sum of the radii counts as no collision.
        if (Vector2.Distance(collisionVector, Vector2.Zero) >= sumRadius) return CollisionData.NoCollision;
        float angle = LinearAlgebra.AngleWithOriginZero(collisionVector);
        // This places a point on a circle of radius sumRadius in the direction of collisionVector.
        // With diameters 4 and 6 and an offset of (3, 0), sumRadius is 5 and the point is (5, 0).
        Vector2 point = new Vector2(sumRadius * (float)Math.Cos(angle), sumRadius * (float)Math.Sin(angle));
        // Following that example, the normal is (-1, 0) and the third value is (5, 0) - (3, 0) =
        // (2, 0).
        Vector2 collisionNormal = -Vector2.Normalize(point);
        CollisionData collisionData = new CollisionData(point, collisionNormal, point - collisionVector);
        return collisionData;
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolygon polygon)
    {
        return polygon.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolyLine polyLine)
    {
        return polyLine.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionShape otherShape)
    {
        return otherShape.GetCollision(collisionVector, currentPosToPreviousPos, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionRectangle rectangle)
    {
        return rectangle.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionCircle circle)
    {
        // The order of the shapes is preserved only by negating the offset, so both circles see
        // the same relative geometry.
        return circle.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionPolygon polygon)
    {
        return polygon.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionPolyLine polyLine)
    {
        return polyLine.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }
}
