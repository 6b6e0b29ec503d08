using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

/// <summary>
/// 2D segment and polygon tests used by the collision shapes.
/// </summary>
public static class LinearAlgebra
{
    /// <summary>
    /// True when segment (x1,y1)-(x2,y2) crosses or touches segment (x3,y3)-(x4,y4). Parallel
    /// segments never count, even when they overlap.
    /// </summary>
    public static bool LineSegmentIntersection(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
        var denominator = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
        if (denominator == 0f) return false;
        var t = ((x3 - x1) * (y4 - y3) - (y3 - y1) * (x4 - x3)) / denominator;
        var u = ((x3 - x1) * (y2 - y1) - (y3 - y1) * (x2 - x1)) / denominator;
        return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
    }

    /// <summary>
    /// LineSegmentIntersection computed in doubles, for far-away end points.
    /// </summary>
    public static bool LineSegmentIntersectionDouble(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
        var denominator = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
        if (denominator == 0d) return false;
        var t = ((x3 - x1) * (y4 - y3) - (y3 - y1) * (x4 - x3)) / denominator;
        var u = ((x3 - x1) * (y2 - y1) - (y3 - y1) * (x2 - x1)) / denominator;
        return t >= 0d && t <= 1d && u >= 0d && u <= 1d;
    }

    /// <summary>
    /// Even-odd test of a point against a closed outline (the last point joins the first).
    /// </summary>
    public static bool PointInPolygon(Vector2 point, IReadOnlyList<Vector2> polygon)
    {
        var inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            var a = polygon[i];
            var b = polygon[j];
            if ((a.Y > point.Y) != (b.Y > point.Y)
                && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
            {
                inside = !inside;
            }
        }

        return inside;
    }

    /// <summary>
    /// Finds where segment (x0,y0)-(x1,y1) first comes within radius of segment (ax,ay)-(bx,by),
    /// as the fraction t of the way along the first segment (0 when it starts inside).
    /// </summary>
    public static bool TryFindLineSegmentVsCapsuleIntersection(float x0, float y0, float x1, float y1,
        float ax, float ay, float bx, float by, float radius, out float t)
    {
        var p0 = new Vector2(x0, y0);
        var d = new Vector2(x1 - x0, y1 - y0);
        var a = new Vector2(ax, ay);
        var b = new Vector2(bx, by);
        t = float.MaxValue;

        if (DistanceSquaredToSegment(p0, a, b) <= radius * radius)
        {
            t = 0f;
            return true;
        }

        // The capsule's outline is two end circles and two sides parallel to a-b.
        RayVsCircle(p0, d, a, radius, ref t);
        RayVsCircle(p0, d, b, radius, ref t);
        var axis = b - a;
        var axisLength = axis.Length();
        if (axisLength > 0f)
        {
            axis /= axisLength;
            var normal = new Vector2(-axis.Y, axis.X) * radius;
            RayVsSegment(p0, d, a + normal, b + normal, ref t);
            RayVsSegment(p0, d, a - normal, b - normal, ref t);
        }

        if (t > 1f) return false;
        return true;
    }

    private static float DistanceSquaredToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        var ab = b - a;
        var lengthSquared = ab.LengthSquared();
        var s = lengthSquared > 0f ? Math.Clamp(Vector2.Dot(p - a, ab) / lengthSquared, 0f, 1f) : 0f;
        return Vector2.DistanceSquared(p, a + ab * s);
    }

    private static void RayVsCircle(Vector2 origin, Vector2 direction, Vector2 center, float radius, ref float t)
    {
        var m = origin - center;
        var aa = Vector2.Dot(direction, direction);
        if (aa == 0f) return;
        var bb = Vector2.Dot(m, direction);
        var cc = Vector2.Dot(m, m) - radius * radius;
        var discriminant = bb * bb - aa * cc;
        if (discriminant < 0f) return;
        var hit = (-bb - MathF.Sqrt(discriminant)) / aa;
        if (hit >= 0f && hit < t) t = hit;
    }

    private static void RayVsSegment(Vector2 origin, Vector2 direction, Vector2 a, Vector2 b, ref float t)
    {
        var e = b - a;
        var denominator = direction.X * e.Y - direction.Y * e.X;
        if (denominator == 0f) return;
        var w = a - origin;
        var hit = (w.X * e.Y - w.Y * e.X) / denominator;
        var along = (w.X * direction.Y - w.Y * direction.X) / denominator;
        if (hit >= 0f && along >= 0f && along <= 1f && hit < t) t = hit;
    }
}
