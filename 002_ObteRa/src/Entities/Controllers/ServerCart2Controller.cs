using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace ObteRa.Entities.Controllers;

/// <summary>
/// The cart on the server, and its rules, the same on the server and its clients: what it picks
/// up by touching it, and how it follows whoever pulls it.
/// </summary>
public class ServerCart2Controller : AbstractController
{
    /// <summary>
    /// How far behind its puller the cart rolls.
    /// </summary>
    public const float FollowDistance = 24f;

    /// <summary>
    /// A carriable entity that nobody carries, and no player.
    /// </summary>
    public static bool CanBeAutoPicked(EntityWrapper entity)
    {
        return !entity.Removed && entity.Carriable && entity.CarrierId == null && !entity.Mask.HasFlags(Component.Player);
    }

    /// <summary>
    /// The cart faces its puller and rolls toward it as fast as it is farther than FollowDistance
    /// (per second), and stops within it.
    /// </summary>
    public static void UpdateCartVelocity(EntityWrapper cart, EntityWrapper puller)
    {
        Vector2 offset = puller.Position2 - cart.Position2;
        float distance = offset.Length();
        if (distance > 0)
        {
            cart.Direction = offset.ToFloatDirection();
        }

        Vector2 velocity = distance > FollowDistance ? offset / distance * (distance - FollowDistance) * 10f : Vector2.Zero;
        cart.Velocity = new Vector3(velocity, cart.Velocity.Z);
    }

    public override void EntityInitialize()
    {
    }
}
