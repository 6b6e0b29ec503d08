using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Auras;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Aura.State;
using Shared.Entity;

namespace ObteRa.ServerServices;

/// <summary>
/// The auras that players put on entities and take off them: held by the server's entity and
/// passed on to the other players that have the entity loaded.
/// </summary>
public static class AuraServerService
{
    [EventBus("auras-apply-entity-aura")]
    public static void OnReceive_ApplyEntityAura(ApplyEntityAuraMessage message)
    {
        if (ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
        {
            AuraServerManager.TryApplyAuraToEntity(message.AuraId, entity, message.State.CurrentArgs.OwnerEntityId, message.State.CurrentArgs, SyncStrategy.NoSync());
            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("auras-apply-entity-aura", message, entity.Position.ToVector2(), SyncStrategy.SkipCurrentPeer(), entity.WorldId);
        }
    }

    [EventBus("auras-remove-aura-from-entity")]
    public static void OnReceive_RemoveAuraFromEntity(RemoveAuraFromEntity message)
    {
        if (ServerGameState.Entities.TryGetValue(message.EntityId, out var entity))
        {
            if (entity.EntityWrapper is { Removed: false } wrapper)
            {
                SharedEntityAuraManager.TryRemoveAura(wrapper, message.AuraId, message.InstanceTypeId!);
            }

            BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("auras-remove-aura-from-entity", message, entity.Position.ToVector2(), SyncStrategy.SkipCurrentPeer(), entity.WorldId);
        }
    }

    /// <summary>
    /// The auras the entity has (none for an entity the server does not know).
    /// </summary>
    [EventBus("get-entity-auras")]
    public static void OnReceive_GetEntityAuras(Guid entityId, EventBusArgs args)
    {
        var auras = new List<(string id, AuraBaseState state)>();
        if (ServerGameState.Entities.TryGetValue(entityId, out var entity) && entity.EntityWrapper is { Removed: false } wrapper && wrapper.Auras is { } entityAuras)
        {
            auras.AddRange(entityAuras.Select(aura => (aura.BaseState.BaseAuraId, aura.BaseState)));
        }

        BaseServer.Instance.SendGetResponseMessage(args, auras);
    }
}
