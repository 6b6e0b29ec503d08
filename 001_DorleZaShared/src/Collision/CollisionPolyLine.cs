/*
 * Represents an open chain of line segments as a collision shape and finds overlaps by double
 * dispatch. A query given a general CollisionShape is handed back to that shape with this
 * polyline, so the overload for a polyline is chosen on the other side. Queries naming a
 * rectangle, circle or polygon pass the work to that shape with the offset negated, because the
 * two roles swap. Only the polyline-against-polyline test is computed here, by pairwise segment
 * intersection.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

public class CollisionPolyLine : CollisionShape
{
    /// <summary>
    /// Vertices in order; each consecutive pair forms a segment, and unlike a polygon the last
    /// point is not joined back to the first.
    /// </summary>
    public readonly Vector2[] Points;

    public CollisionPolyLine(Vector2[] points)
    {
        Points = points;
        BoundingBox = CalculateBoundingBox();
    }

    /// <summary>
    /// Scans every point for the extremes; e.g. (0,0), (4,-2), (1,3) give width 4, height 5 and
    /// minimum corner (0,-2). With no points the sentinels survive and the size comes out negative
    /// infinite.
    /// </summary>
    protected override BoundingBox CalculateBoundingBox()
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        foreach (Vector2 point in Points)
        {
            (float x, float y) = point;
            if (x < minX) minX = x;
            if (y < minY) minY = y;
            if (x > maxX) maxX = x;
            if (y > maxY) maxY = y;
        }

        float width = maxX - minX;
        float height = maxY - minY;
        return new BoundingBox(width, height, minX, minY);
    }

    /// <summary>
    /// Passes this polyline to the entity's shape so its overload for a polyline performs the
    /// response, updating position and velocity through the refs.
    /// </summary>
    public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition,
        CollisionShape entityCollision,
        Vector2 collisionVector, CollisionRules rules)
    {
        return entityCollision.Collide(ref position, ref velocity, nextPosition, collisionVector, this, rules);
    }


    /// <summary>
    /// Calling back with this as the argument lets overload resolution pick the other shape's
    /// method for a polyline.
    /// </summary>
    public override CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape)
    {
        return otherShape.GetCollision(collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle)
    {
        // collisionVector shifts the argument shape into this shape's frame, so when the rectangle
        // becomes the receiver the polyline must move the opposite way.
        return rectangle.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle)
    {
        return circle.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolygon polygon)
    {
        return polygon.GetCollision(-collisionVector, this);
    }

    /// <summary>
    /// Each segment of the other polyline, shifted by collisionVector, is tested against every own
    /// segment; the first crossing returns a hit with zero vectors, as no push-out is computed. A
    /// single point has no segments and never collides, while an empty array makes the first-point
    /// index throw.
    /// </summary>
    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolyLine polyLine)
    {
        Vector2 previousPoint = polyLine.Points[0] + collisionVector;
        for (int i = 1; i < polyLine.Points.Length; i++)
        {
            Vector2 point = polyLine.Points[i] + collisionVector;
            Vector2 previousSelf = Points[0];
            for (int j = 1; j < Points.Length; j++)
            {
                Vector2 self = Points[j];
                if (LinearAlgebra.LineSegmentIntersection(
                        previousPoint.X, previousPoint.Y, point.X, point.Y,
                        previousSelf.X, previousSelf.Y, self.X, self.Y))
                {
                    return new CollisionData(Vector2.Zero, Vector2.Zero, Vector2.Zero, 0);
                }

                previousSelf = self;
            }

            previousPoint = point;
        }

        return CollisionData.NoCollision;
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
        return circle.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionPolygon polygon)
    {
        return polygon.GetCollision(-collisionVector, currentPosToPreviousPos, this);
    }

    /// <summary>
    /// The movement vector is ignored; two polylines are compared only at the current offset.
    /// </summary>
    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionPolyLine polyLine)
    {
        return GetCollision(collisionVector, polyLine);
    }

    /// <summary>
    /// The circle performs the response, with the offset negated because it becomes the receiver.
    /// </summary>
    public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition,
        Vector2 collisionVector, CollisionCircle circle, CollisionRules rules)
    {
        return circle.Collide(ref position, ref velocity, nextPosition, -collisionVector, this, rules);
    }
}
