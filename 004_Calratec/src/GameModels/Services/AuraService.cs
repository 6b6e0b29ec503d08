/*
 * Connects aura state on this client to the network. The Send methods post apply and remove
 * messages under string channel keys. TryGetEntityAuras requests an entity's auras. The
 * EventBus-tagged handlers pass incoming messages to AuraManager, which syncs local state. The
 * apply and remove keys are used both for sending and for receiving, so renaming a key on one side
 * only breaks the pairing.
 */
using System.Collections.Generic;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Auras;
using Shared.Aura.State;

namespace Calratec.GameModels.Services;

public static class AuraService
{
    public static void Send_ApplyEntityAura(ApplyEntityAuraMessage msg)
    {
        NetworkManager.SendMessage("auras-apply-entity-aura", msg);
    }

    public static void Send_RemoveAuraFromEntity(RemoveAuraFromEntity msg)
    {
        NetworkManager.SendMessage("auras-remove-aura-from-entity", msg);
    }

    /// <summary>
    /// The list of aura id and state pairs is handed to onReponse, not returned, so callers must do
    /// their work inside the callback.
    /// </summary>
    public static void TryGetEntityAuras(System.Guid entityId, System.Action<List<(string id, AuraBaseState state)>> onReponse)
    {
        NetworkManager.Get("get-entity-auras", entityId, onReponse);
    }
    
    [EventBus("auras-apply-entity-aura", true)]
    public static void OnReceive_ApplyEntityAura(ApplyEntityAuraMessage msg)
    {
        AuraManager.SyncApplyAuraToEntity(msg);
    }
    
    [EventBus("auras-reapply-entity-auras", true)]
    public static void OnReceive_ReapplyEntityAuras(ReapplyEntityAurasMessage msg)
    {
        AuraManager.SyncReapplyEntityAuras(msg.EntityId, msg.Auras);
    }
    
    [EventBus("auras-remove-aura-from-entity", true)]
    public static void OnReceive_RemoveAuraFromEntity(RemoveAuraFromEntity msg)
    {
        AuraManager.SyncRemoveAuraFromEntity(msg);
    }
}
