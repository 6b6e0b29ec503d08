/*
 * Keeps an entity's aura list and the state derived from it. CalculateState rebuilds that state
 * from scratch: it undoes applied auras and drops static ones, which come from equipment and
 * favour or global sources. It then resets stats, reapplies equipment stats and static auras,
 * applies every aura by priority and rescales health. UpdateAuras ticks auras and reruns
 * CalculateState when any finish; AddAura, TryRemoveAura and the queries work on the same list,
 * kept in the entity's General component.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Data;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Items;

namespace Shared.Entity;

public static class SharedEntityAuraManager
{
    /// <summary>
    /// Works through the ref, so a newly created list is stored in the entity's component rather
    /// than in a local copy.
    /// </summary>
    private static void EnsureAuras([NotNull] ref List<AbstractAura<EntityWrapper>>? auras)
    {
        auras ??= [];
    }

    public static void CalculateState(EntityWrapper entity)
    {
        // Taken by ref so EnsureAuras can store a new list on the entity.
        ref var auras = ref entity.System.General[entity.Eid].Auras;
        if (auras is not null)
        {
            PrepareReApplyAuras(entity, auras);
        }

        // Cleared here and set again by ApplyItemStatsToEntity only while a light-source item is
        // equipped.
        entity.MaskRef.RemoveFlag(Component.LightSource);

        var oldMaxHealth = entity.MaxHealth;
        var oldHealth = entity.Health;
        // Health is kept as a fraction so a change in max health keeps the proportion: 50 of 100
        // becomes 60 of 120.
        var oldHealthPercentage = CandideMathHelper.ClampSafe(oldHealth / oldMaxHealth, 0, 1);

        if (entity.Mask.HasFlags(Component.Stats))
        {
            entity.Stats.ResetModifiers();
        }

        var equippedItemsEnumerable = entity.System.Bridge.GetEquippedItems(entity);
        if (equippedItemsEnumerable is not null)
        {
            EnsureAuras(ref auras);

            foreach (var item in equippedItemsEnumerable)
            {
                if (item?.Data.Equippable == null)
                    continue;

                var equippable = item.Data.Equippable;

                ApplyItemStatsToEntity(item, entity);

                if (equippable.EntityAuraId is not null)
                    ApplyAuraFromItem(equippable.EntityAuraId, auras);

                if (equippable.ExtraEntityAuraIds is not null)
                {
                    var extraIds = equippable.ExtraEntityAuraIds;
                    foreach (var extraId in extraIds)
                    {
                        ApplyAuraFromItem(extraId, auras);
                    }
                }
            }
        }

        var favourAndGlobalAuras = entity.System.Bridge.GetFavourAndGlobalAuras(entity);
        if (favourAndGlobalAuras is not null)
        {
            EnsureAuras(ref auras);

            foreach (var abstractAura in favourAndGlobalAuras)
            {
                // Marked static so the next CalculateState removes them before fetching them
                // again.
                abstractAura.IsStatic = true;
                auras.Add(abstractAura);
            }
        }

        if (auras is not null)
        {
            ApplyAuras(entity, auras);
        }

        if (entity.Mask.HasFlags(Component.Stats) && entity.Mask.HasFlags(Component.Health))
        {
            // MaxHealth follows the Health stat, which by now includes equipment bonuses and aura
            // effects.
            var healthStat = entity.Stats.Get("Health");
            entity.MaxHealth = healthStat;
        }

        if (entity.Mask.HasFlags(Component.Health))
        {
            var newMaxHealth = entity.MaxHealth;

            // An entity with no health yet starts at full health.
            if (oldMaxHealth is 0 && oldHealth is 0)
            {
                entity.Health = newMaxHealth;
            }
            else
            {
                entity.Health = oldHealthPercentage * newMaxHealth;
            }
        }

        return;

        void ApplyAuraFromItem(string auraId, List<AbstractAura<EntityWrapper>> auras)
        {
            // Unknown aura ids, and ids the bridge gives no instance for, are skipped.
            if (!AuraDataBase.AuraDataMap.TryGetValue(auraId, out var eAuraInfo))
                return;

            var findAura = entity.System.Bridge.GetEntityAuraInstance(eAuraInfo, entity.Id);
            if (findAura is null)
                return;

            findAura.IsStatic = true;
            auras.Add(findAura);
        }
    }

    private static void PrepareReApplyAuras(EntityWrapper entity,
        List<AbstractAura<EntityWrapper>> auras)
    {
        // Only auras that have applied once have effects to undo; static ones among them are also
        // disposed.
        foreach (var aura in auras)
        {
            if (!aura.HasAppliedOnce) continue;

            aura.RemoveEffect(entity);

            if (aura.IsStatic)
                aura.Dispose();
        }

        // Every static aura leaves the list, while non-static ones stay and are applied again.
        auras.RemoveAll(static aura => aura.IsStatic);
    }

    private static void ApplyAuras(EntityWrapper entity, List<AbstractAura<EntityWrapper>> auras)
    {
        // Sorted by descending Priority, so 1, 5, 3 become 5, 3, 1. List.Sort is unstable, so
        // auras with equal priority may change order.
        auras.Sort(static (aura, aura2) =>
        {
            return aura2.BaseState.CurrentArgs.Priority - aura.BaseState.CurrentArgs.Priority;
        });

        foreach (var aura in auras)
        {
            aura.OnApply(entity);
        }
    }

    private static void ApplyItemStatsToEntity(ItemInstanceModel item, EntityWrapper entity)
    {
        var equippable = item.Data.Equippable;
        if (equippable == null)
            return;

        if (equippable.StatBonuses is not null && entity.Mask.HasFlags(Component.Stats))
        {
            entity.Stats.AddEquipmentStats(item.Id, equippable.StatBonuses);
        }

        if (equippable.EquipmentType == EquipmentType.LightSource)
        {
            entity.MaskRef.SetFlag(Component.LightSource);
        }
    }

    public static void UpdateAuras(EntityWrapper entity, float fdt, List<AbstractAura<EntityWrapper>> auras)
    {
        // Compacts the list in place: auras still running move down to index actualSize, and
        // finished ones are undone, finalised and disposed. Example: A, B, C with B done leaves A,
        // C and a count of 2.
        var actualSize = 0;
        for (var i = 0; i < auras.Count; i++)
        {
            var abstractAura = auras[i];
            abstractAura.Update(entity, fdt);

            if (entity.Removed) // Needed for Debug Remove SpellAura, and maybe Player death (all auras on entity are removed)
                return;

            auras[actualSize] = abstractAura;

            if (abstractAura.IsDone())
            {
                abstractAura.BaseState.IsRemoving = true;
                abstractAura.RemoveEffect(entity);
                abstractAura.OnAuraFinished(entity);
                abstractAura.Dispose();
            }
            else
            {
                actualSize++;
            }
        }

        // State is rebuilt only when at least one aura finished.
        if (actualSize == auras.Count)
            return;

        auras.RemoveRange(actualSize, auras.Count - actualSize);
        CalculateState(entity);
    }


    public static bool TryRemoveAura(EntityWrapper entity, string auraId, string auraInstanceTypeId)
    {
        var auras = entity.System.General[entity.Eid].Auras;
        if (auras == null)
        {
            return false;
        }

        // A match on instance type id is tried first; if none matches, the base aura id is used.
        // Only the first match is removed, and returning at once stops the foreach from continuing
        // after the list changed.
        if (!string.IsNullOrWhiteSpace(auraInstanceTypeId))
        {
            foreach (var aura in auras)
            {
                if (aura.BaseState.InstanceTypeId != auraInstanceTypeId)
                    continue;

                auras.Remove(aura);
                aura.RemoveEffect(entity);
                aura.Dispose();
                CalculateState(entity);
                return true;
            }
        }

        foreach (var aura in auras)
        {
            if (aura.BaseState.BaseAuraId != auraId)
                continue;

            auras.Remove(aura);
            aura.RemoveEffect(entity);
            aura.Dispose();
            CalculateState(entity);
            return true;
        }

        return false;
    }

    public static int GetEntityAuraStacks(string auraId, EntityWrapper entity)
    {
        if (entity.Removed)
            return 0;

        var auras = entity.System.General[entity.Eid].Auras;
        if (auras is null)
            return 0;

        foreach (var aura in auras)
        {
            if (aura.BaseState.BaseAuraId != auraId)
                continue;

            // Returns the stack count of the first aura with that base id.
            return aura.BaseState.StackAmount;
        }

        return 0;
    }

    /// <summary>
    /// Returns true for an immune entity without adding the aura, the Merge result when it merges,
    /// and false after a plain add.
    /// </summary>
    public static bool AddAura(EntityWrapper entity, EntityAuraInfo info, AbstractAura<EntityWrapper> aura,
        bool skipCalculateState)
    {
        // Check if aura is immuneToModifier
        if (aura.IsImmune(entity))
            return true;

        ref var auras = ref entity.System.General[entity.Eid].Auras;

        EnsureAuras(ref auras);

        if (!string.IsNullOrWhiteSpace(info.InstanceTypeId))
        {
            foreach (var existingAura in auras)
            {
                // Merging needs both InstanceTypeId and AuraTypeId to match. The new aura is then
                // handed to the existing one instead of being added, and state is not recalculated
                // here.
                if (existingAura.BaseState.InstanceTypeId != info.InstanceTypeId)
                    continue;

                if (info.AuraTypeId != existingAura.BaseState.AuraTypeId)
                    continue;

                return existingAura.Merge(aura, entity);
            }
        }

        auras.Add(aura);
        // With skipCalculateState the aura is only stored; it takes effect on the next
        // CalculateState.
        if (!skipCalculateState)
            CalculateState(entity);

        return false;
    }

    public static bool EntityHasAura(string auraId, EntityWrapper entity)
    {
        if (entity.Removed)
        {
            return false;
        }

        var auras = entity.System.General[entity.Eid].Auras;
        if (auras == null)
        {
            return false;
        }

        foreach (var aura in auras)
        {
            if (aura.BaseState.BaseAuraId != auraId)
                continue;

            return true;
        }

        return false;
    }
}
