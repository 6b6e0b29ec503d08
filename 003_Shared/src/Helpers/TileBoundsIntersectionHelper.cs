/*
 * Tests whether a circle overlaps a rectangle, after dividing the circle's position and radius by
 * 16 so both sit in the same scaled space as tileBounds.
 */
using Microsoft.Xna.Framework;

namespace Shared.Helpers;

public static class TileBoundsIntersectionHelper
{
    public static bool Intersects(Vector2 circlePos, float circleRadius, Rectangle tileBounds)
    {
        circlePos /= 16f;
        circleRadius /= 16f;

        float halfWidth = tileBounds.Width / 2f;
        float halfHeight = tileBounds.Height / 2f;
        float distanceToX = MathF.Abs(circlePos.X - (tileBounds.X + halfWidth));
        float distanceToY = MathF.Abs(circlePos.Y - (tileBounds.Y + halfHeight));

        if (distanceToX > (halfWidth + circleRadius))
        {
            return false;
        }

        if (distanceToY > (halfHeight + circleRadius))
        {
            return false;
        }

        if (distanceToX <= halfWidth)
        {
            return true;
        }

        if (distanceToY <= halfHeight)
        {
            return true;
        }

        // Example: tileBounds (0,0,2,2) and a circle at (48,48) with radius 16 become center (3,3)
        // and radius 1; the corner offsets 1 and 1 sum to 2 squared, above 1, so there is no
        // overlap.
        float distanceToCornerX = distanceToX - halfWidth;
        float distanceToCornerY = distanceToY - halfHeight;
        return (distanceToCornerX * distanceToCornerX + distanceToCornerY * distanceToCornerY) <=
               (circleRadius * circleRadius);
    }
}
