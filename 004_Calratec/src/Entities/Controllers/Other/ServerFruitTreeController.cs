using Shared.Entity;

namespace ObteRa.Entities.Controllers;

public static class ServerFruitTreeController
{
    /// <summary>
    /// A felled fruit tree keeps the stump collision of any tree.
    /// </summary>
    public static void SetStumpCollision(EntityWrapper entity) => ServerTreeController.SetStumpCollision(entity);
}
