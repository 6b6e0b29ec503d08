/*
 * Links carriers to carried entities and moves entities into and out of a thrown state. A link is
 * kept on both sides: the carried entity's Movable CarrierId and the carrier's CarriedId.
 * TryAttach, Detach and Throw set or clear both sides, then notify each side's controller.
 */
using System;
using Microsoft.Xna.Framework;
using Shared.Entity.Components;
using Shared.Helpers;

namespace Shared.Entity;

public static class SharedEntitySystemController
{
    public static bool TryAttach(EntityWrapper carrier, EntityWrapper target, bool forceAttach = false)
    {
        // If the carrier already holds this target, nothing changes, and success is reported only
        // when forced.
        if (carrier.CarriedId == target.Id) return forceAttach;
        var system = carrier.System;
        if (!ReferenceEquals(system, target.System)) return false;
        if (!forceAttach && !target.Mask.HasFlags(Component.Movable)) return false;
        ref var targetMovable = ref system.Movable[target.Eid];
        // Without forceAttach, an existing link on either side makes attaching fail; with it, the
        // old carrier and the carrier's old load are detached first.
        if (targetMovable.CarrierId is not null)
        {
            if (!forceAttach) return false;
            Detach(system.GetEntityById(targetMovable.CarrierId));
        }

        if (system.Carrier[carrier.Eid].CarriedId is not null)
        {
            if (!forceAttach) return false;
            Detach(carrier);
        }

        // Attaching ends any throw in progress.
        targetMovable.CarrierId = carrier.Id;
        targetMovable.ThrowerId = null;
        targetMovable.IsThrown = false;

        CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(carrier.System, carrier.Eid, target.Id);

        if (target.Mask.HasFlags(Component.Controller))
        {
            system.ControllerComponent[target.Eid].Controller.OnAttached(carrier);
        }

        if (carrier.Mask.HasFlags(Component.Controller))
        {
            carrier.Controller.OnEntityAttached(target);
        }

        return true;
    }

    public static EntityWrapper? Detach(EntityWrapper carrier, Vector3? detachPosition = null)
    {
        if (carrier == null) return null;

        // A negative index means the carried id finds no entity; any stale CarriedId is then
        // cleared.
        var eid = carrier.System.GetEntityIndexById(carrier.CarriedId);
        if (eid < 0)
        {
            if (carrier.CarriedId is not null)
                CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(carrier.System, carrier.Eid, null);
            return null;
        }

        // The carried side is unlinked only if it still points at this carrier.
        if (carrier.System.Movable[eid].CarrierId == carrier.Id)
            carrier.System.Movable[eid].CarrierId = null;

        CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(carrier.System, carrier.Eid, null);
        carrier.System.CollisionComponent[eid].InRest = 0;

        if (detachPosition is not null)
            carrier.System.General[eid].Position = detachPosition.Value;

        var carriedWrapper = carrier.System.GetWrapper(eid);

        if (carriedWrapper is not null)
        {
            if (carriedWrapper.Mask.HasFlags(Component.Controller))
            {
                carriedWrapper.Controller.OnDetached(carrier);
            }

            if (carrier.Mask.HasFlags(Component.Controller))
            {
                carrier.Controller.OnEntityDetached(carriedWrapper);
            }
        }

        return carriedWrapper;
    }

    /// <summary>
    /// Detaches whatever the thrower carries and whatever holds the target before setting the
    /// thrown state. thrower may be null while throwerId is still recorded.
    /// </summary>
    public static void Throw(EntityWrapper? thrower, Guid? throwerId, EntityWrapper target, Vector3 throwPosition,
        Vector3 throwVelocity, CastSpellArgs castSpellArgs, bool killWhenThrown = false)
    {
        if (thrower is not null)
        {
            Detach(thrower);
        }

        ref var targetMovable = ref target.System.Movable[target.Eid];
        var findHolder = target.System.GetEntityById(targetMovable.CarrierId);
        if (findHolder is not null)
        {
            Detach(findHolder);
        }

        targetMovable.CarrierId = null;
        targetMovable.IsThrown = true;
        targetMovable.ThrowerId = throwerId;
        targetMovable.ThrownCastSpellArgs = castSpellArgs;
        targetMovable.KillWhenThrown = killWhenThrown;

        target.System.General[target.Eid].Velocity = throwVelocity;
        target.Position = throwPosition;

        if (target.Mask.HasFlags(Component.Controller))
        {
            target.Controller.OnThrown(thrower);
        }
    }

    public static void EndThrow(EntityWrapper entity, bool kill)
    {
        entity.System.Movable[entity.Eid].IsThrown = false;
        entity.System.Movable[entity.Eid].ThrowerId = null;
        entity.System.Movable[entity.Eid].ThrownCastSpellArgs = default!;
        // With kill set, the entity is removed as Killed after its throw state is cleared.
        if (!kill)
            return;

        entity.System.RemoveEntity(entity.Eid, new EntityRemoveInfo
        {
            RemoveType = EntityRemoveType.Killed,
        });
    }
}
