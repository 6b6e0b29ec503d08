using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Entities.ControllerSets.Cyclops;

/// <summary>
/// The colliders of the cyclops's hands, the same on the server and its clients. Each shape is
/// drawn for one hand and mirrored across the arm's own position for the other.
/// </summary>
public static class ServerCyclopsArmController
{
    /// <summary>
    /// The hand flat on the ground beside the arm after a slam (drawn for the right hand).
    /// </summary>
    private static readonly Vector2[] Phase2Hand = [new(50, -130), new(150, -120), new(160, -50), new(110, -20), new(50, -40)];

    /// <summary>
    /// The hand resting at the arm when the cyclops leans on the arena (drawn for the left hand).
    /// </summary>
    private static readonly Vector2[] Phase3Hand = [new(-20, -72), new(60, -72), new(70, -8), new(-10, 8), new(-30, -20)];

    public static void SetPhase2Collision(EntityWrapper entity, bool mirrored)
    {
        entity.Shape = HandShape(Phase2Hand, mirrored);
    }

    /// <summary>
    /// The phase 3 hand, which players collide with until the phase ends.
    /// </summary>
    public static void SetPhase3Collider(EntityWrapper entity, bool mirrored)
    {
        entity.Shape = HandShape(Phase3Hand, mirrored);
        entity.SetFlag(Component.PlayerCollider);
    }

    private static CollisionPolygon HandShape(Vector2[] points, bool mirrored)
    {
        return new CollisionPolygon(mirrored ? Array.ConvertAll(points, point => new Vector2(-point.X, point.Y)) : points)
        {
            // As heavy as the squeezing hand: the hand pushes entities aside rather than be pushed.
            Weight = 1000f,
            Height3D = 32f,
        };
    }
}
