/*
 * Turns players' altar requests into GodsServerManager calls and broadcasts changes to the gods
 * and to worship to every player. Incoming handlers take the acting character's EntityId from
 * ServerGlobals.CurrentPlayerCharacter, so that id is null when the sender has no character. Only
 * the blessing handler checks for this and skips the call. The ordinance handler passes no
 * character at all. Each Send_ method pairs one message type with its event key.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Gods.Worship;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// Takes the players' offerings, sacrifices, worship unlocks bought, blessings and ordinances asked
/// for at the altars, and tells everyone what changed of the gods and their worship.
/// </summary>
public static class GodsServerService
{
    [EventBus("gods-hand-in-offering")]
    public static void OnReceive_HandInOffering(HandInOfferingMessage msg)
    {
        // The entity id may be null here and is handed to HandInOffering as it is.
        GodsServerManager.HandInOffering(msg.AltarBuildingId, ServerGlobals.CurrentPlayerCharacter?.Character.EntityId);
    }

    [EventBus("gods-sacrifice-citizen")]
    public static void OnReceive_SacrificeCitizen(SacrificeCitizenMessage msg)
    {
        // As with offerings, a sender without a character passes a null entity id.
        GodsServerManager.SacrificeCitizen(msg.CitizenId, ServerGlobals.CurrentPlayerCharacter?.Character.EntityId);
    }

    [EventBus("gods-buy-worship-unlock")]
    public static void OnReceive_BuyWorshipUnlock(BuyWorshipUnlockMessage msg)
    {
        GodsServerManager.TryBuyWorshipUnlock(msg.WorshipUnlockId, ServerGlobals.CurrentPlayerCharacter?.Character.EntityId);
    }

    [EventBus("gods-request-apply-blessing")]
    public static void OnReceive_RequestApplyBlessing(RequestApplyBlessingMessage msg)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            // Blessings take the character itself, not its id, so a missing character means the
            // call is never made.
            GodsServerManager.TryApplyBlessing(player.Character, msg.BlessingId);
        }
    }

    [EventBus("gods-request-apply-ordinance")]
    public static void OnReceive_RequestApplyOrdinance(RequestApplyOrdinanceMessage msg)
    {
        // Only the ordinance id goes through; who asked is not passed on.
        GodsServerManager.TryApplyOrdinance(msg.OrdinanceId);
    }

    public static void Send_GodProgressionChanged(GodProgressionChangedMessage msg) => Send("gods-god-progression-changed", msg);

    public static void Send_UpdateCurrentOfferings(UpdateCurrentOfferingsMessage msg) => Send("gods-update-current-offerings", msg);

    public static void Send_UpdateCurrentWorship(UpdateCurrentWorshipMessage msg) => Send("gods-update-current-worship", msg);

    public static void Send_WorshipUnlockWasBought(WorshipUnlockWasBoughtMessage msg) => Send("gods-worship-unlock-was-bought", msg);

    public static void Send_UpdateUnlockedBlessings(UpdateUnlockedBlessingsMessage msg) => Send("gods-update-unlocked-blessings", msg);

    public static void Send_UpdatePlayerCurrentBlessing(UpdatePlayerCurrentBlessingMessage msg) => Send("gods-update-player-blessing", msg);

    public static void Send_ApplyOrdinance(ApplyOrdinanceMessage msg) => Send("gods-apply-ordinance", msg);

    /// <summary>
    /// Every broadcast goes to all players through SendHostMessage, with no filtering by chunk or
    /// by peer.
    /// </summary>
    private static void Send(string key, object msg)
    {
        BaseServer.Instance.SendHostMessage(key, msg, SyncStrategy.SendToAll);
    }
}
