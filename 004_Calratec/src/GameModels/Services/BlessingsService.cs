/*
 * Sends blessing requests to the network and applies incoming blessing updates through
 * BlessingsManager. The receive handlers are private, so they are reached through their EventBus
 * channel attributes rather than by direct calls.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;

namespace Calratec.GameModels.Services;

public static class BlessingsService
{
    public static void Send_RequestApplyBlessing(RequestApplyBlessingMessage msg)
    {
        NetworkManager.SendMessage("gods-request-apply-blessing", msg);
    }
    
    [EventBus("gods-update-unlocked-blessings", true)]
    private static void OnReceive_UpdateUnlockedBlessings(UpdateUnlockedBlessingsMessage msg)
    {
        BlessingsManager.SynchUpdateUnlockedBlessings(msg.UnlockedBlessingIds);
    }
    
    [EventBus("gods-update-player-blessing", true)]
    private static void OnReceive_UpdatePlayerCurrentBlessing(UpdatePlayerCurrentBlessingMessage msg)
    {
        // A null BlessingId means the current blessing is cleared. If no player matches the
        // character id, nothing happens, and the early return skips SynchApplyBlessing in both
        // cases.
        if (msg.BlessingId == null)
        {
            if (GameState.TryGetPlayerFromCharacterId(msg.PlayerCharacterId, out var player))
            {
                BlessingsManager.RemoveCurrentBlessing(player);
            }
            
            return;
        }
        
        BlessingsManager.SynchApplyBlessing(msg.PlayerCharacterId, msg.BlessingId);
    }
}
