using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

/// <summary>
/// Base of the collision shapes. Offset places the shape relative to its owner's position, and
/// BoundingBox is relative to that placed point. Pairs are solved by double dispatch: the
/// CollisionShape overloads call back into the other shape with this shape's concrete type.
/// </summary>
public abstract class CollisionShape
{
    /// <summary>
    /// Shared source for the random push directions used when two shapes sit exactly on top of
    /// each other.
    /// </summary>
    protected static readonly Random Random = new();

    public BoundingBox BoundingBox;
    public Vector2 Offset;
    /// <summary>
    /// How tall the shape stands above its position along Z.
    /// </summary>
    public float Height3D;
    /// <summary>
    /// A shape only pushes another apart when it weighs at least as much.
    /// </summary>
    public float Weight;

    protected abstract BoundingBox CalculateBoundingBox();

    /// <summary>
    /// Recomputes the bounding box after the shape's points or size were changed directly.
    /// </summary>
    public void UpdateCollisionBox()
    {
        BoundingBox = CalculateBoundingBox();
    }

    /// <summary>
    /// The bounding box in world space for a shape placed at position (the offset included).
    /// </summary>
    public RectangleF GetBoundingBoxRectangle(Vector2 position)
    {
        return BoundingBox.ToRectangleF(position + Offset);
    }

    public abstract bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, CollisionShape entityCollision, Vector2 collisionVector, CollisionRules rules);

    // The moving shape against a static shape of a concrete type. A pair a shape does not resolve
    // does not block.
    public virtual bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionRectangle rectangle, CollisionRules rules) => false;
    public virtual bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionCircle circle, CollisionRules rules) => false;
    public virtual bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolygon polygon, CollisionRules rules) => false;
    public virtual bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolyLine polyLine, CollisionRules rules) => false;

    public abstract CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape);
    public abstract CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle);
    public abstract CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle);
    public abstract CollisionData GetCollision(Vector2 collisionVector, CollisionPolygon polygon);
    public abstract CollisionData GetCollision(Vector2 collisionVector, CollisionPolyLine polyLine);

    public abstract CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionShape otherShape);
    public abstract CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionRectangle rectangle);
    public abstract CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionCircle circle);
    public abstract CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionPolygon polygon);
    public abstract CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionPolyLine polyLine);
}
