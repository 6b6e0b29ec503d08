/*
 * Handles the event bus messages that players send about citizens. Subscriptions live in
 * ServerRunState.CitizensPlayerListeners, a map from a citizen id to a collection of peers. The
 * get handler fills that map and the unregister handler takes peers out of it. Request-style
 * handlers reply with SendGetResponseMessage, or with SendGetResponseError code 1 when nothing was
 * found. The other handlers send no reply of their own and leave citizen updates to
 * CitizenServerManager.
 */
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.WildCitizens;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using ObteRa.ServerManagers;
using Shared.Models.Citizens;

namespace ObteRa.ServerServices;

/// <summary>
/// The citizens the players talk to, give gifts and quests, and the wild citizens they meet and
/// send to a town; with cheats on, a generic citizen added and all citizens killed.
/// </summary>
public static class CitizensServerService
{
    /// <summary>
    /// The player is sent the citizens there are of those asked, and hears of their changes until
    /// it stops.
    /// </summary>
    [EventBus("citizens-get-and-listen-to-citizens")]
    public static void OnReceive_GetAndListenToCitizens(GetAndListenToCitizensRequest request, EventBusArgs args)
    {
        // Only citizens that exist in the game state get a response and a listener. Unknown ids
        // are skipped without a word, so the response can hold fewer entries than were asked for,
        // or none at all.
        var responses = new List<GetCitizenResponse>();
        foreach (Guid citizenId in request.Citizens)
        {
            if (ServerGameState.Citizens.TryGetValue(citizenId, out var citizen))
            {
                // TryAdd creates an empty listener collection only for a citizen's first listener
                // and keeps an existing one, so the indexer on the next line always finds an
                // entry.
                ServerRunState.CitizensPlayerListeners.TryAdd(citizenId, []);
                ServerRunState.CitizensPlayerListeners[citizenId].Add(args.Peer);
                responses.Add(GetCitizenResponse.FromCitizenModel(citizen));
            }
        }

        // This is sent even when the list is empty, so the caller gets an answer rather than an
        // error.
        BaseServer.Instance.SendGetResponseMessage(args, new GetAndListenToCitizensResponse { CitizenResponses = responses });
    }

    [EventBus("citizens-unregister-listener-for-citizens")]
    public static void OnReceive_UnregisterListenerForCitizens(StopListeningToCitizensMessage message, EventBusArgs args)
    {
        foreach (Guid citizenId in message.Citizens)
        {
            // GetValueOrDefault with ?. does nothing for a citizen that no one listens to. A
            // collection that has been emptied stays in the map.
            ServerRunState.CitizensPlayerListeners.GetValueOrDefault(citizenId)?.Remove(args.Peer);
        }
    }

    [EventBus("citizens-get-give-citizen-gift")]
    public static void OnReceive_GiveCitizenGift(GiveCitizenGiftRequest request, EventBusArgs args)
    {
        // TryGiveGift gives null when the gift fails. A non-null result is unwrapped by the
        // property pattern and only its Result is sent back.
        if (CitizenServerManager.TryGiveGift(request) is { } result)
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GiveCitizenGiftResponse { Result = result.Result });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    [EventBus("citizen-apply-citizen-aura")]
    public static void OnReceive_ApplyCitizenAura(ApplyCitizenAuraMessage message)
    {
        // The update goes out only when the citizen exists and TryApplyAura reports success;
        // otherwise nothing changes and nothing is sent.
        if (ServerGameState.TryGetCitizen(message.CitizenId, out var citizen) && CitizenServerManager.TryApplyAura(citizen, message.AuraId))
        {
            CitizenServerManager.SendCitizenUpdate(citizen);
        }
    }

    /// <summary>
    /// The player takes on the quest that the citizen has available: the citizen's quest is active.
    /// </summary>
    [EventBus("citizens-acquire-quest")]
    public static void OnReceive_AcquireQuest(AcquireCitizenQuestMessage message)
    {
        // Only an Available quest becomes Active. Repeating the message for a quest that is
        // already active does nothing, so duplicate messages have no further effect.
        if (ServerGameState.TryGetCitizen(message.CitizenId, out var citizen) && citizen.PersonalQuestStatus == PersonalQuestStatus.Available)
        {
            citizen.PersonalQuestStatus = PersonalQuestStatus.Active;
            CitizenServerManager.SendCitizenUpdate(citizen);
        }
    }

    /// <summary>
    /// With cheats on, a generic citizen joins the town nearest the player.
    /// </summary>
    [EventBus("citizens-add-generic-citizen")]
    public static void OnReceive_CheatAddGenericCitizen(int _)
    {
        // Each condition guards the next one. Cheats being off, no current player character, no
        // town found, or a null from CreateCitizen all end the handler with nothing changed. Each
        // new citizen gets a fresh Guid.
        if (ServerGameState.Config.CheatsEnabled && ServerGlobals.CurrentPlayerCharacter is { } player
            && TownsServerManager.GetClosestTown(player.Character.Position.ToVector2()) is { } town
            && CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, Guid.NewGuid()) is { } citizen)
        {
            TownsServerManager.AddCitizen(town, citizen);
        }
    }

    [EventBus("citizens-kill-all-citizens")]
    public static void OnReceive_CheatKillAllCitizens(int _)
    {
        if (ServerGameState.Config.CheatsEnabled)
        {
            // The keys are copied with ToArray, so the loop never enumerates the dictionary while
            // RemoveCitizen may be changing it.
            foreach (Guid citizenId in ServerGameState.Citizens.Keys.ToArray())
            {
                // Every citizen is removed with CitizenDeathType.Unknown, whatever state it is in.
                CitizenServerManager.RemoveCitizen(citizenId, CitizenDeathType.Unknown);
            }
        }
    }

    [EventBus("wild-citizens-get-wild-citizen")]
    public static void OnReceive_GetWildCitizen(GetWildCitizenRequest request, EventBusArgs args)
    {
        // The stored wild citizen model is sent as it is; an unknown id gets error code 1.
        if (ServerGameState.WildCitizens.TryGetValue(request.WildCitizenId, out var wildCitizen))
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetWildCitizenResponse { WildCitizen = wildCitizen });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    [EventBus("citizens-send-wild-citizen-to-closest-town")]
    public static void OnReceive_SendWildCitizenToClosestTown(SendWildCitizenToClosestTownMessage message)
    {
        // Whether a town is found and the citizen is sent there is up to
        // TrySendWildCitizenToClosestTown; no outcome is sent back from here.
        WildCitizensServerManager.TrySendWildCitizenToClosestTown(message.EntityId, message.WildCitizenId);
    }
}
