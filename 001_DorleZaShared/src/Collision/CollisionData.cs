using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

/// <summary>
/// The result of a shape test, seen from the first shape. Collision is true for every result
/// built with the constructor and false for NoCollision; Data is free for the caller to tag the
/// result with what was hit.
/// </summary>
public struct CollisionData
{
    public static readonly CollisionData NoCollision = default;

    public bool Collision;
    public Vector2 CollisionPoint;
    public Vector2 CollisionNormal;
    public Vector2 PenetrationVector;
    public float PenetrationDepth;
    public object? Data;

    public CollisionData(Vector2 collisionPoint, Vector2 collisionNormal, Vector2 penetrationVector, float penetrationDepth)
    {
        Collision = true;
        CollisionPoint = collisionPoint;
        CollisionNormal = collisionNormal;
        PenetrationVector = penetrationVector;
        PenetrationDepth = penetrationDepth;
        Data = null;
    }
}
