/*
 * Maps aura type ids to factory delegates that build an entity aura from its info, its apply
 * context and its arguments. AddEntityAuraTypes keeps only each record's CreateAuraAction. It
 * warns on a duplicate id and lets the later entry win.
 */
using DorleZa.Shared.Helpers;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;
using System;
using System.Collections.Generic;

namespace Calratec.Database;

public static class EntityAuraTypesDataBase
{
    public static readonly Dictionary<string, Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs, AbstractAura<EntityWrapper>>> EntityAuraTypeDataMap = new();

    public static void AddEntityAuraTypes(List<EntityAuraTypeData> auras)
    {
        foreach (var aura in auras)
        {
            var id = aura.Id;
            if (EntityAuraTypeDataMap.ContainsKey(id))
            {
                WarningHelper.Warning($"Detected duplicate aura type id '{id}'.");
            }

            EntityAuraTypeDataMap[id] = aura.CreateAuraAction;
        }
    }
}
