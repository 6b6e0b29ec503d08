/*
 * Town requests arrive over the event bus. Watching a town registers the requesting peer in
 * ServerRunState.TownPlayerListeners under the town id and replies with a snapshot of the town's
 * citizens; stopping removes that peer again. A rename changes the shared town model and is then
 * broadcast. Citizen moves and slot changes go straight to TownsServerManager, and their results
 * are discarded, so a rejected change gets no reply.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Towns;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// The towns the players look at and rename, and their citizens' slots and towns.
/// </summary>
public static class TownsServerService
{
    /// <summary>
    /// The player is sent the town's citizens, and hears of their changes until it stops.
    /// </summary>
    [EventBus("town-get-and-listen-to-town")]
    public static void OnReceive_GetAndListenToTown(GetAndListenToTownRequest request, EventBusArgs args)
    {
        // An unknown town guid stops here, before any listener entry is created, so a failed
        // lookup leaves TownPlayerListeners untouched.
        if (!ServerGameState.TryGetTown(request.TownGuid, out var town))
        {
            // The request is still answered, with error code 1 and no response body.
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        // TryAdd creates the empty listener collection only the first time a town is watched;
        // later calls keep the existing collection and the peers already in it.
        ServerRunState.TownPlayerListeners.TryAdd(town.Model.Id, []);
        ServerRunState.TownPlayerListeners[town.Model.Id].Add(args.Peer);
        // Ids with no entry in ServerGameState.Citizens are dropped first, so the indexer in the
        // value selector cannot miss. ToDictionary needs each id to appear only once in
        // CitizenIds.
        var citizens = town.Model.CitizenIds.Where(ServerGameState.Citizens.ContainsKey)
            .ToDictionary(id => id, id => (CitizenTownOverviewData?)CitizenTownOverviewData.FromCitizenModel(ServerGameState.Citizens[id]));
        BaseServer.Instance.SendGetResponseMessage(args, new GetAndListenToTownResponse { Town = new TownOverviewListeningData { TownId = town.Model.Id, CitizenUpdates = citizens } });
    }

    [EventBus("town-stop-listening-to-town")]
    public static void OnReceive_StopListeningToTown(StopListeningToTownMessage message, EventBusArgs args)
    {
        // An unknown town id gives null, so the call does nothing. A collection that becomes empty
        // stays in the dictionary.
        ServerRunState.TownPlayerListeners.GetValueOrDefault(message.TownId)?.Remove(args.Peer);
    }

    /// <summary>
    /// The town takes the name; everyone is told, with who named it.
    /// </summary>
    [EventBus("towns-set-new-town-name")]
    public static void OnReceive_SetNewTownName(SetNewTownNameMessage message)
    {
        // A rename for an unknown town is dropped with no reply and no broadcast.
        if (ServerGameState.TryGetTown(message.TownId, out var town))
        {
            town.Model.Name = message.Name;
            // The incoming message is relayed as received, under the same event name it arrived
            // on.
            BaseServer.Instance.SendHostMessage("towns-set-new-town-name", message, SyncStrategy.SendToAll);
        }
    }

    [EventBus("town-citizen-switch-town")]
    public static void OnReceive_CitizenSwitchTown(CitizenSwitchTownMessage message)
    {
        // The manager's result is ignored here and in the handlers below, so a rejected move is
        // silent to the sender.
        TownsServerManager.TrySwitchCitizenTown(message.CitizenId, message.TownSourceId, message.TownTargetId);
    }

    [EventBus("town-assign-citizen-to-slot")]
    public static void OnReceive_AssignCitizenToSlot(AssignCitizenToSlotMessage message)
    {
        TownsServerManager.TryAssignCitizenToSlot(message.CitizenId, message.SlotId, message.BuildingId);
    }

    [EventBus("town-unassign-citizen-from-slot")]
    public static void OnReceive_UnassignCitizenFromSlot(UnassignCitizenFromSlotMessage message)
    {
        TownsServerManager.TryUnassignCitizenFromSlot(message.CitizenId, message.SlotId, message.BuildingId);
    }

    [EventBus("town-switch-citizen-slots")]
    public static void OnReceive_SwitchCitizenSlots(SwitchCitizenSlotsMessage message)
    {
        TownsServerManager.TrySwitchCitizenSlots(message);
    }
}
