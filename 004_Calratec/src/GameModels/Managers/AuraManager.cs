using Calratec.Database;
using Calratec.Combat;
using Calratec.GameModels.Services;
using ObteRa.MessageModels.Auras;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;

namespace Calratec.GameModels.Managers;

/// <summary>
/// Puts entity auras on and takes them off on this client, building each aura from its data and
/// the client's aura types. Auras the client starts itself are sent to the server; auras the
/// server sends are applied without being sent back.
/// </summary>
public static class AuraManager
{
    /// <summary>
    /// Applies the aura with the given args, or with the args its data makes when none are given.
    /// An aura applied as part of a spell cast stays on this client, since the cast itself reaches
    /// the server. Returns false for a removed entity.
    /// </summary>
    public static bool TryApplyAuraToEntity(string auraId, EntityWrapper entity, Guid? applier = null,
        AbstractAuraArgs? args = null, bool sendToServer = true, bool skipCalculateState = false, bool isSpellCast = false)
    {
        if (entity.Removed)
        {
            return false;
        }

        var info = AuraDataBase.GetAuraOrMissing(auraId);
        var context = new ApplyAuraContext { OwnerEntityId = applier, SpellBridge = ClientSpellManagerBridge.Instance };
        var aura = EntityAuraTypesDataBase.EntityAuraTypeDataMap[info.AuraTypeId](info, context, args ?? info.GetStateArgs(context));
        SharedEntityAuraManager.AddAura(entity, info, aura, skipCalculateState);

        if (sendToServer && !isSpellCast)
        {
            AuraService.Send_ApplyEntityAura(new ApplyEntityAuraMessage
            {
                EntityId = entity.Id,
                AuraId = auraId,
                State = aura.BaseState
            });
        }

        return true;
    }

    /// <summary>
    /// Removes the aura with the instance type id, or else the first aura with the aura id.
    /// </summary>
    public static bool TryRemoveAuraFromEntity(string auraId, string? instanceTypeId, EntityWrapper entity, bool sendToServer = false)
    {
        if (entity.Removed || !SharedEntityAuraManager.TryRemoveAura(entity, auraId, instanceTypeId))
        {
            return false;
        }

        if (sendToServer)
        {
            AuraService.Send_RemoveAuraFromEntity(new RemoveAuraFromEntity
            {
                EntityId = entity.Id,
                AuraId = auraId,
                InstanceTypeId = instanceTypeId
            });
        }

        return true;
    }

    public static bool EntityHasAura(string auraId, EntityWrapper entity)
    {
        return SharedEntityAuraManager.EntityHasAura(auraId, entity);
    }

    /// <summary>
    /// The state of the first aura with the aura id, or null when the entity has none.
    /// </summary>
    public static AuraBaseState? GetBaseStateForAura(string auraId, EntityWrapper entity)
    {
        if (entity.Removed || entity.System.General[entity.Eid].Auras is not { } auras)
        {
            return null;
        }

        foreach (var aura in auras)
        {
            if (aura.BaseState.BaseAuraId == auraId)
            {
                return aura.BaseState;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the entity's auras with the given ones, as the server has them, and works out the
    /// entity's state once at the end.
    /// </summary>
    public static void ReapplyEntityAuras(EntityWrapper entity, List<(string id, AuraBaseState state)> auras)
    {
        if (entity.System.General[entity.Eid].Auras is { } current)
        {
            foreach (var aura in current.ToArray())
            {
                SharedEntityAuraManager.TryRemoveAura(entity, aura.BaseState.BaseAuraId, aura.BaseState.InstanceTypeId);
            }
        }

        foreach (var (auraId, state) in auras)
        {
            TryApplyAuraToEntity(auraId, entity, state.CurrentArgs.OwnerEntityId, state.CurrentArgs, false, true);
        }

        SharedEntityAuraManager.CalculateState(entity);
    }

    public static void SyncApplyAuraToEntity(ApplyEntityAuraMessage msg)
    {
        if (GameState.Entities.TryGetValue(msg.EntityId, out var entity))
        {
            TryApplyAuraToEntity(msg.AuraId, entity, msg.State.CurrentArgs.OwnerEntityId, msg.State.CurrentArgs, false);
        }
    }

    public static void SyncReapplyEntityAuras(Guid entityId, List<(string id, AuraBaseState state)> auras)
    {
        if (GameState.Entities.TryGetValue(entityId, out var entity))
        {
            ReapplyEntityAuras(entity, auras);
        }
    }

    public static void SyncRemoveAuraFromEntity(RemoveAuraFromEntity msg)
    {
        if (GameState.Entities.TryGetValue(msg.EntityId, out var entity))
        {
            TryRemoveAuraFromEntity(msg.AuraId, msg.InstanceTypeId, entity);
        }
    }
}
