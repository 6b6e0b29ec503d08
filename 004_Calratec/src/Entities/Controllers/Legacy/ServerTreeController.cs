using DorleZa.Shared.Collision;
using Shared.Entity;

namespace ObteRa.Entities.Controllers;

public static class ServerTreeController
{
    /// <summary>
    /// A felled tree keeps only its stump's small round collision.
    /// </summary>
    public static void SetStumpCollision(EntityWrapper entity)
    {
        entity.Shape = new CollisionCircle(6f);
    }
}
