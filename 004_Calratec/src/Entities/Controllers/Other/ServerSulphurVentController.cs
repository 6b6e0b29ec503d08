using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Entities.ControllerSets;

public static class ServerSulphurVentController
{
    /// <summary>
    /// The reach of a vent's eruption.
    /// </summary>
    public static float GetRadius(bool bigVent) => bigVent ? 32f : 16f;

    /// <summary>
    /// Any other entity with a collision shape standing on a vent blocks it.
    /// </summary>
    public static bool CanEntityBlockVent(EntityWrapper vent, EntityWrapper entity) => entity.Eid != vent.Eid && entity.Mask.HasFlags(Component.Collision);
}
