using ObteRa.Entities;
using ObteRa.Entities.Bridge;
using ObteRa.MessageModels.Auras;
using ObteRa.SyncStrategies;
using Shared.Aura.Args;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;

namespace ObteRa.ServerManagers;

/// <summary>
/// Auras that the server puts on the entities it simulates.
/// </summary>
public static class AuraServerManager
{
    /// <summary>
    /// Puts the aura on the entity's simulated body, from the applier (if any), with the given
    /// arguments or the aura's own. False when the entity is not simulated or the aura or its type
    /// is unknown. The players that have the entity's place loaded are told (auras-apply-entity-aura)
    /// as the sync strategy says.
    /// </summary>
    public static bool TryApplyAuraToEntity(string auraId, ServerEntityModel? entity, Guid? applier, AbstractAuraArgs? args, SyncStrategy syncStrategy)
    {
        EntityWrapper? wrapper = entity?.EntityWrapper;
        EntityAuraInfo? info = AuraDataBase.GetAuraOrNull(auraId);
        if (wrapper == null || wrapper.Removed || info == null || ServerEntitySystemBridge.CreateAura(info, applier, args) is not { } aura)
        {
            return false;
        }

        SharedEntityAuraManager.AddAura(wrapper, info, aura, false);
        Server.BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("auras-apply-entity-aura",
            new ApplyEntityAuraMessage { EntityId = wrapper.Id, AuraId = auraId, State = aura.BaseState }, wrapper.Position2, syncStrategy, wrapper.System.WorldId);
        return true;
    }
}
