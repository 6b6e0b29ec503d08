/*
 * Keeps worship points, god progression and worship unlocks in step with the server, and sends
 * purchase requests for worship unlocks.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Gods.Worship;
using Shared.Data;

namespace Calratec.GameModels.Services;

public static class WorshipService
{
    public static void Send_UnlockWorshipUnlock(BuyWorshipUnlockMessage msg)
    {
        NetworkManager.SendMessage("gods-buy-worship-unlock", msg);
    }

    [EventBus("gods-update-current-worship", isClientListener: true)]
    public static void OnReceive_UpdateCurrentWorshipPoints(UpdateCurrentWorshipMessage msg)
    {
        WorshipManager.SynchCurrentWorshipPoints(msg.Worship);
    }

    [EventBus("gods-worship-unlock-was-bought", isClientListener: true)]
    public static void OnReceive_WorshipUnlockWasBought(WorshipUnlockWasBoughtMessage msg)
    {
        // A purchase reply updates the point balance first, then the god's progression, then marks
        // the unlock, all from one message.
        WorshipManager.SynchCurrentWorshipPoints(msg.NewWorshipCurrencyAmount);
        GodProgressionManager.SynchWorshipWasBoughtForGod(msg);
        WorshipManager.SynchWorshipUnlocked(msg.WorshipUnlockId);
    }

    [EventBus("gods-god-progression-changed", isClientListener: true)]
    public static void OnReceive_GodProgressionChanged(GodProgressionChangedMessage msg)
    {
        // Applies the progression change before the point total carried in the same message.
        WorshipManager.SynchGodProgressionChanged(msg);
        WorshipManager.SynchCurrentWorshipPoints(msg.WorshipPoints);
    }
}
