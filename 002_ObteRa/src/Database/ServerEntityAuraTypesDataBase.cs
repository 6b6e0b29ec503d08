/*
 * Registers one factory per entity aura type id; each factory builds an
 * AbstractAura<EntityWrapper> from an EntityAuraInfo, an ApplyAuraContext and an AbstractAuraArgs.
 * Only the CreateAuraAction delegate is kept, not the EntityAuraTypeData. A repeated id reports a
 * warning and is then replaced.
 */
using Shared.Aura.Args;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class ServerEntityAuraTypesDataBase
{
    public static readonly Dictionary<string, Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs, Shared.Aura.AbstractAura<EntityWrapper>>> ServerEntityAuraTypeDataMap = new();
    
    public static void AddEntityAuraTypes(List<EntityAuraTypeData> auras)
    {
        foreach (var aura in auras)
        {
            var id = aura.Id;
            if (ServerEntityAuraTypeDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate entity aura type id '{id}'.");
            ServerEntityAuraTypeDataMap[id] = aura.CreateAuraAction;
        }
    }
}
