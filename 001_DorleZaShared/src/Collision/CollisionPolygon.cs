/*
 * Represents a closed polygon as a collision shape, answering overlap queries by the same double
 * dispatch as the other shapes. A general shape is asked back with this polygon, and rectangle or
 * circle queries go to those shapes with the offset negated. Polygon-against-polygon and
 * polygon-against-polyline tests are computed here, first by crossing edges and then by vertex
 * containment, which catches a shape lying wholly inside another. A hit carries zero vectors, so
 * callers learn only whether the shapes touch, and swept queries drop the movement vector for
 * these two cases.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

public class CollisionPolygon : CollisionShape
{
    /// <summary>
    /// Vertices in order around the outline; the last one is joined back to the first to close the
    /// shape.
    /// </summary>
    public readonly Vector2[] Points;

    public CollisionPolygon(Vector2[] points)
    {
        Points = points;
        BoundingBox = CalculateBoundingBox();
    }

    /// <summary>
    /// Takes the extremes of all vertices as the box's size and minimum corner; e.g. a triangle
    /// (2,1), (6,1), (4,5) gives width 4, height 4 and corner (2,1).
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
    /// Hands this polygon to the entity's shape so its overload for a polygon performs the response
    /// on the ref position and velocity.
    /// </summary>
    public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition,
        CollisionShape entityCollision,
        Vector2 collisionVector, CollisionRules rules)
    {
        return entityCollision.Collide(ref position, ref velocity, nextPosition, collisionVector, this, rules);
    }


    public override CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape)
    {
        return otherShape.GetCollision(collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle)
    {
        return rectangle.GetCollision(-collisionVector, this);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle)
    {
        return circle.GetCollision(-collisionVector, this);
    }

    /// <summary>
    /// The other polygon is moved into this one's frame by adding collisionVector to each vertex;
    /// every one of its edges is tested against every own edge, and the first crossing ends the
    /// search.
    /// </summary>
    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolygon polygon)
    {
        Vector2[] polyPoints = polygon.Points;
        // Starting from the last vertex makes the first edge tested the closing one, from the last
        // point to the first, so no edge is skipped.
        Vector2 previousPoint = polyPoints[^1] + collisionVector;
        for (int i = 0; i < polygon.Points.Length; i++)
        {
            Vector2 point = polygon.Points[i] + collisionVector;
            Vector2 previousSelf = Points[^1];
            for (int j = 0; j < Points.Length; j++)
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

        // With no crossing edges one shape can still lie wholly inside the other, so each shifted
        // vertex of the other polygon is tested for containment in this one.
        for (int i = 0; i < polygon.Points.Length; i++)
        {
            previousPoint = polygon.Points[i] + collisionVector;
            if (LinearAlgebra.PointInPolygon(previousPoint, Points))
            {
                return new CollisionData(Vector2.Zero, Vector2.Zero, Vector2.Zero, 0);
            }
        }

        // The reverse case moves own vertices into the other polygon's frame by subtracting the
        // offset; e.g. own vertex (5,5) with offset (2,0) is tested at (3,5) against the other's
        // unshifted points.
        for (int i = 0; i < Points.Length; i++)
        {
            previousPoint = Points[i] - collisionVector;
            if (LinearAlgebra.PointInPolygon(previousPoint, polygon.Points))
            {
                return new CollisionData(Vector2.Zero, Vector2.Zero, Vector2.Zero, 0);
            }
        }

        return CollisionData.NoCollision;
    }

    /// <summary>
    /// Polyline segments are shifted and tested against every polygon edge, closing edge included;
    /// the outer index starts at 1 because the polyline has no closing segment.
    /// </summary>
    public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolyLine polyLine)
    {
        Vector2 previousPoint = polyLine.Points[0] + collisionVector;
        for (int i = 1; i < polyLine.Points.Length; i++)
        {
            Vector2 point = polyLine.Points[i] + collisionVector;
            Vector2 previousSelf = Points[^1];
            for (int j = 0; j < Points.Length; j++)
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

        // A polyline lying entirely inside the polygon crosses no edge, so its shifted vertices
        // are tested for containment; there is no reverse pass, since a polyline encloses no area.
        for (int i = 0; i < polyLine.Points.Length; i++)
        {
            previousPoint = polyLine.Points[i] + collisionVector;
            if (LinearAlgebra.PointInPolygon(previousPoint, Points))
            {
                return new CollisionData(Vector2.Zero, Vector2.Zero, Vector2.Zero, 0);
            }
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
        // The rectangle becomes the receiver, so the offset is negated while the movement vector
        // is passed on unchanged.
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
        // The movement vector is dropped and the static test at the current offset decides the
        // result.
        return GetCollision(collisionVector, polygon);
    }

    public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos,
        CollisionPolyLine polyLine)
    {
        return GetCollision(collisionVector, polyLine);
    }
}
