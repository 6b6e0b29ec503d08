/*
 * Holds per-god progression on the client. A full-state sync replaces the whole map. A
 * worship-unlock purchase message adds the unlock's cost to its god's total worship points, after
 * telling the player in chat and with a sound.
 */
using DorleZa.Shared.Helpers;
using Calratec.Sound;
using ObteRa.ServerServices;
using ObteRa.MessageModels;
using Calratec.Multiplayer.Chat;
using Shared.Models.Gods;
using ObteRa.MessageModels.Gods;

namespace Calratec.GameModels.Managers;

public static class GodProgressionManager
{
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.GodProgression.Clear();
        foreach (var (godId, godProgression) in model.GodProgression)
        {
            GameState.GodProgression[godId] = godProgression;
        }
    }

    public static void SynchWorshipWasBoughtForGod(WorshipUnlockWasBoughtMessage msg)
    {
        // An unknown unlock id returns without any warning, while an unknown god below is warned
        // about.
        if(!Shared.Data.WorshipUnlocksDataBase.TryGetWorshipUnlock(msg.WorshipUnlockId, out WorshipUnlock worshipUnlock))
            return;

        if (!GameState.GodProgression.ContainsKey(worshipUnlock.GodId))
        {
            WarningHelper.Warning($"Couldn't find god with ID {worshipUnlock.GodId}");
            return;
        }
        ChatLogManager.SendLocalChatMessage(ChatLogMessage.FormatStringId("Gods_Chat_WorshipUnlocked", worshipUnlock.Name, ObteRa.Models.ChatMessageType.AfterEvent));
        SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_offering_unlock_worship_reward");

        // Example: a god at 40 total points buying a 15-point unlock ends at 55.
        var godProgression = GameState.GodProgression[worshipUnlock.GodId];
        godProgression.TotalWorshipPoints += worshipUnlock.WorshipPointCost;
    }
}
