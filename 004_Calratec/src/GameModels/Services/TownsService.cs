/*
 * Connects the network to the town controllers. Methods tagged with EventBus take server messages
 * by topic name and forward them, mostly to Controllers.TownsController. The Send methods push
 * fire-and-forget messages through NetworkManager.SendMessage. GetAndListenToTown issues a request
 * whose response, or byte error code, arrives through callbacks. Each topic string is the only
 * link here between a message and its handler or destination.
 */
using System;
using System.Linq;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Towns;
using ObteRa.Models;

namespace Calratec.GameModels.Services;

public static class TownsService
{
    [EventBus("town-created", isClientListener: true)]
    public static void OnReceive_TownCreated(TownCreatedMessage msg)
    {
        Controllers.TownsController.TownCreated(msg.Town);
    }

    [EventBus("town-buildings-updated", isClientListener: true)]
    public static void OnReceive_TownUpdated(TownUpdatedMessage msg)
    {
        Controllers.TownsController.TownBuildingsUpdated(msg.Town);
    }

    [EventBus("town-overview-updates", isClientListener: true)]
    public static void OnReceive_UpdateOverviewTowns(UpdateOverviewTowns msg)
    {
        Controllers.TownsController.UpdateOverviewTowns(msg);
    }

    [EventBus("town-removed", isClientListener: true)]
    public static void OnReceive_TownRemoved(TownRemovedMessage msg)
    {
        Controllers.TownsController.RemoveTown(msg.TownId);
    }

    /// <summary>
    /// The default timeout is 3, and onError may be null. The GetResponseHandler returned by
    /// NetworkManager.Get is passed back unchanged to the caller.
    /// </summary>
    public static GetResponseHandler GetAndListenToTown(GetAndListenToTownRequest msg, Action<GetAndListenToTownResponse> onResponse, Action<byte>? onError = null, float timeOut = 3)
    {
        return NetworkManager.Get<GetAndListenToTownResponse>("town-get-and-listen-to-town", msg, onResponse, timeOut, onError);
    }

    public static void SendStopListeningToTown(StopListeningToTownMessage msg)
    {
        NetworkManager.SendMessage("town-stop-listening-to-town", msg);
    }

    public static void SendAssignCitizenToSlot(AssignCitizenToSlotMessage msg)
    {
        NetworkManager.SendMessage("town-assign-citizen-to-slot", msg);
    }

    [EventBus("citizens-assignments-change-for-town", isClientListener: true)]
    static void OnReceive_RemoveCitizen(CitizenAssignmentsChangeForTownMessage msg)
    {
        Controllers.TownsController.CitizenAssignmentsChangeForTown(msg);
    }

    [EventBus("town-remove-citizen-from-town", isClientListener: true)]
    static void OnReceive_RemoveCitizenFromTown(RemoveCitizenFromTownMessage msg)
    {
        // Reuses the general citizen removal by wrapping the town message's CitizenId in a new
        // RemoveCitizenMessage, with only Id set.
        Controllers.CitizenController.RemoveCitizen(new RemoveCitizenMessage
        {
            Id = msg.CitizenId
        });
    }

    [EventBus("town-defense-value-changed", isClientListener: true)]
    static void OnReceive_TownDefenseValueChanged(TownDefenceValueChangedMessage msg)
    {
        Controllers.TownsController.SynchTownDefenseValueChanged(msg.TownId, msg.TownDefenceValue);
    }

    [EventBus("towns-reports-summary", isClientListener: true)]
    static void OnReceive_TownsReportsSummary(TownsReportSummaryMessage msg)
    {
        Controllers.TownReportsController.SyncRegisterReports(msg.Type, msg.TownsReports);
    }

    public static void SendUnassignCitizenFromSlot(UnassignCitizenFromSlotMessage msg)
    {
        NetworkManager.SendMessage("town-unassign-citizen-from-slot", msg);
    }

    public static void SendSwitchCitizenSlots(SwitchCitizenSlotsMessage msg)
    {
        NetworkManager.SendMessage("town-switch-citizen-slots", msg);
    }

    public static void Send_CitizenSwitchTown(CitizenSwitchTownMessage msg)
    {
        NetworkManager.SendMessage("town-citizen-switch-town", msg);
    }

    /// <summary>
    /// Uses the same topic name as the listener below, so one message type serves both directions.
    /// </summary>
    public static void Send_SetNewTownName(SetNewTownNameMessage msg)
    {
        NetworkManager.SendMessage("towns-set-new-town-name", msg);
    }

    [EventBus("towns-set-new-town-name", isClientListener: true)]
    private static void OnReceive_SetNewTownName(SetNewTownNameMessage msg)
    {
        // Synch_SetTownName is given the new name, and its return value is treated as the town's
        // previous name.
        var oldTownName = Controllers.TownsController.Synch_SetTownName(msg.TownId, msg.Name);

        // No chat line is written when no previous name comes back, when CharacterId is null, or
        // when that character has no known player. Whatever Synch_SetTownName did stands in every
        // case.
        if (!string.IsNullOrEmpty(oldTownName))
        {
            if (msg.CharacterId != null && GameState.TryGetPlayerFromCharacterId(msg.CharacterId.Value, out var player))
            {
                // The local chat line carries the player's character name, the old name and the
                // new name, under the Town message type.
                ChatLogManager.SendLocalChatMessage(ChatLogMessage.Format("Town_Chat_TownNameChanged", player.Character.Name, oldTownName, msg.Name, ChatMessageType.Town));
            }
        }
    }
}
