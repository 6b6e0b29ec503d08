/*
 * Extension methods that find the entity this one carries, or the entity carrying it, by looking
 * up the stored id in the entity's own system. A null id returns null without any lookup.
 */
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using Shared.Entity.Components;
using Shared.Entity;

namespace Calratec.Entities.PlayerState;

public static class EntityUtility
{
    public static EntityWrapper? GetAttachedEntity(this EntityWrapper entity)
    {
        if (entity.CarriedId == null)
        {
            return null;
        }
        return entity.System.GetEntityById(entity.CarriedId);
    }
    
    public static EntityWrapper? GetCarrierEntity(this EntityWrapper entity)
    {
        if (entity.CarrierId == null)
        {
            return null;
        }
        return entity.System.GetEntityById(entity.CarrierId);
    }
}
