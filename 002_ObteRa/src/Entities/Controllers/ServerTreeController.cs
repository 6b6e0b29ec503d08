using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.Controllers;

/// <summary>
/// The server's tree, as its clients' TreeController: felled (0 or 1, then its stump, 2) it keeps
/// only its stump's collision, and its stump takes a carriable entity that lies on it, not carried
/// (within 7 of it and 16 above it, as TreeController's EmptyStubCheckForWood finds it): Standing
/// (3), the entity named by its "eos" parameter and held 8 above it, until the entity is gone,
/// carried or off it. The players are told.
/// </summary>
public class ServerTreeController : AbstractController
{
    /// <summary>
    /// A felled tree keeps only its stump's small round collision, as high as what it holds is
    /// held above it (with no height, nothing touched it: no interaction found it).
    /// </summary>
    public static void SetStumpCollision(EntityWrapper entity)
    {
        entity.Shape = new CollisionCircle(6f) { Height3D = 8 };
    }

    public override void EntityInitialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        if (State >= 0 && Entity.Shape.Height3D != 8)
        {
            SetStumpCollision(Entity);
        }

        if (State == 2 && ServerGameState.Entities.TryGetValue(Entity.Id, out var model))
        {
            foreach (var entity in Entity.System.GetEntitiesTouchingCircleArea(Entity.Position2, 7, Entity.PositionZ, Entity.PositionZ + 16))
            {
                if (entity.Carriable && entity.CarrierId == null && !entity.Removed)
                {
                    entity.Immovable = true;
                    entity.Velocity = Vector3.Zero;
                    entity.StandingOnEntityId = Entity.Eid;
                    entity.Position = Entity.Position + new Vector3(0, 0, 8);
                    entity.IsThrown = false;
                    model.ControllerState = State = 3;
                    EntityServerManager.UpdateEntityParameters(model, new() { ["eos"] = entity.Id.ToString() }, SyncStrategy.SendToAll);
                    break;
                }
            }
        }
        else if (State == 3)
        {
            var held = Entity.System.GetEntityById(Parameters.GetGuidOrNull("eos"));
            if (held == null || held.Removed || held.CarrierId != null || held.StandingOnEntityId != Entity.Eid)
            {
                held?.Immovable = false;
                State = 2;
            }
            else
            {
                held.Position = Entity.Position + new Vector3(0, 0, 8);
            }
        }
    }
}
