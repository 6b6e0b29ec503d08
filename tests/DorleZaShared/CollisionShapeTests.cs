using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

public class CollisionShapeTests
{
    [Fact]
    public void OverlappingCirclesReportTheirPenetration()
    {
        var a = new CollisionCircle(3f);
        var b = new CollisionCircle(4f);

        var hit = a.GetCollision(new Vector2(5f, 0f), (CollisionShape)b);
        Assert.True(hit.Collision);
        Assert.Equal(2f, hit.PenetrationDepth, 4);
        Assert.Equal(Vector2.UnitX, hit.CollisionNormal);

        Assert.False(a.GetCollision(new Vector2(8f, 0f), (CollisionShape)b).Collision);
    }

    [Fact]
    public void CircleAgainstRectangleDispatchesToTheCircleTest()
    {
        var rectangle = new CollisionRectangle(10f, 10f, 0f, 0f);
        var circle = new CollisionCircle(2f);

        // The circle's centre lies 1 unit right of the rectangle's right edge.
        Assert.True(rectangle.GetCollision(new Vector2(-11f, -5f), (CollisionShape)circle).Collision);
        Assert.False(rectangle.GetCollision(new Vector2(-13f, -5f), (CollisionShape)circle).Collision);
    }

    [Fact]
    public void PolygonsCollideWhenCrossingOrContained()
    {
        var big = new CollisionPolygon([new(0, 0), new(10, 0), new(10, 10), new(0, 10)]);
        var small = new CollisionPolygon([new(0, 0), new(2, 0), new(2, 2), new(0, 2)]);
        var line = new CollisionPolyLine([new(0, 0), new(20, 0)]);

        // The vector runs from the argument's position to this shape's: small sits at (4, 4) inside
        // big, and the line runs through big at y = 5.
        Assert.True(big.GetCollision(new Vector2(-4, -4), (CollisionShape)small).Collision);
        Assert.True(big.GetCollision(new Vector2(5, -5), (CollisionShape)line).Collision);
        Assert.False(big.GetCollision(new Vector2(20, 20), (CollisionShape)small).Collision);
    }

    [Fact]
    public void CircleTouchingAWallLosesTheVelocityIntoIt()
    {
        var wall = new CollisionRectangle(10f, 100f, 0f, 0f);
        var ball = new CollisionCircle(4f);
        var position = new Vector2(-3f, 50f);
        var velocity = new Vector3(1f, 0.5f, 0f);

        // The collision vector runs from the ball to the wall's corner.
        var collided = CollisionHandler.ResolveCollision(ref position, ref velocity, position + new Vector2(1f, 0.5f),
            -position, wall, ball, new CollisionRules());

        Assert.True(collided);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), velocity);
    }
}
