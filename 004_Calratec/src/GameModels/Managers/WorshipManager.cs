/*
 * Keeps the client's copy of worship state in GameState in step with server messages and raises
 * events so other code can react. The Synch methods apply incoming changes to points, acquired
 * unlocks and per-god progression, playing sounds and posting chat lines where a change is
 * noticeable. SyncFullGameState overwrites the state wholesale without raising events. Purchases
 * are only checked locally and then sent to WorshipService; in this class the acquired list
 * changes only in SynchWorshipUnlocked or SyncFullGameState.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Gods.Worship;
using ObteRa.ServerServices;
using Calratec.Multiplayer.Chat;
using Calratec.Sound;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using ImGuiNET;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Gods;
using Shared.Text;
using System.Collections.Generic;
using ObteRa.Models;

namespace Calratec.GameModels.Managers;

public static class WorshipManager
{
    public delegate void GameStateWorshipPointsChanged(WorshipPointsChangedArgs args);
    public delegate void GameStateAcquiredWorshipUnlocksChanged(string worshipId);
    public delegate void GameStateGodProgressionChanged(GodProgressionChangedArgs args);

    public static event GameStateWorshipPointsChanged WorshipPointsChanged;
    public static event GameStateAcquiredWorshipUnlocksChanged AcquiredWorshipUnlocksChanged;
    public static event GameStateGodProgressionChanged GodProgressionChanged;

    /// <summary>
    /// The sound plays only on an increase, while the event fires on any change, so a drop is
    /// silent but still reported. For example, going from 10 to 7 raises the event with previous 10
    /// and current 7.
    /// </summary>
    public static void SynchCurrentWorshipPoints(int worshipCurrency)
    {
        if (worshipCurrency > GameState.WorshipPoints)
        {
            SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_offering_unlock_worship_reward");
        }

        int oldWorshipCurrency = GameState.WorshipPoints;
        GameState.WorshipPoints = worshipCurrency;

        if (oldWorshipCurrency != GameState.WorshipPoints)
        {
            WorshipPointsChanged?.Invoke(new WorshipPointsChangedArgs
            {
                CurrentWorshipPoints = GameState.WorshipPoints,
                PreviousWorshipPoints = oldWorshipCurrency
            });
        }
    }

    /// <summary>
    /// A true result only means the request was sent; points are not deducted and the unlock is not
    /// recorded here. Cost is checked before ownership, so an owned unlock the player can no longer
    /// afford reports the cost warning.
    /// </summary>
    public static bool TryBuyWorshipUnlock(WorshipUnlock worshipUnlock)
    {
        if (GameState.WorshipPoints < worshipUnlock.WorshipPointCost)
        {
            WarningHelper.Warning($"Tried to buy WorshipUnlock with ID {worshipUnlock.Id} but not enough worship currency was found.");
            return false;
        }

        if (GameState.AcquiredWorshipUnlocks.Contains(worshipUnlock.Id))
        {
            WarningHelper.Warning($"WorshipUnlock with ID {worshipUnlock.Id} is already aquired.");
            return false;
        }

        WorshipService.Send_UnlockWorshipUnlock(new BuyWorshipUnlockMessage
        {
            WorshipUnlockId = worshipUnlock.Id
        });

        return true;
    }

    public static void SynchWorshipUnlocked(string worshipUnlockId)
    {
        GameState.AcquiredWorshipUnlocks.Add(worshipUnlockId);
        AcquiredWorshipUnlocksChanged?.Invoke(worshipUnlockId);
    }

    /// <summary>
    /// Debug ImGui panel listing unlocked blessings and ordinances as buttons that try to apply
    /// them; it must run inside an ImGui frame.
    /// </summary>
    public static void CreateImgui()
    {
        ImGui.Text("-- Blessings --");
        foreach (var currentBlessing in GameState.UnlockedBlessings)
        {
            var blessing = BlessingsDataBase.GetBlessingOrMissing(currentBlessing);
            if (ImGui.Button($"B:{blessing.Name}"))
            {
                BlessingsManager.TryApplyBlessing(blessing);
            }
        }
        ImGui.Text("-- Ordinance --");
        foreach (var currentOrdinance in GameState.UnlockedOrdinances)
        {
            var ordinance = WorldOrdinancesDataBase.GetWorldOrdinanceOrMissing(currentOrdinance);
            ImGui.Text(GodsDataBase.GetGodOrMissing(ordinance.GodId).Name.GetTranslation());
            ImGui.SameLine();
            if (ImGui.Button($"O:{ordinance.Name}"))
            {
                OrdinanceManager.TryApplyOrdinance(ordinance);
            }
        }
    }

    /// <summary>
    /// Replaces the state rather than merging it, and sets WorshipPoints directly, so neither
    /// WorshipPointsChanged nor AcquiredWorshipUnlocksChanged is raised.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.AcquiredWorshipUnlocks.Clear();

        foreach (var builtOrdinance in model.AcquiredWorshipUnlocks)
        {
            GameState.AcquiredWorshipUnlocks.Add(builtOrdinance);
        }

        GameState.WorshipPoints = model.WorshipPoints;
    }

    /// <summary>
    /// An unlock is available when it is not locked, its prerequisite (if any) is acquired, and its
    /// god's total worship points reach the threshold for its tier row.
    /// </summary>
    public static bool IsWorshipUnlockAvailable(WorshipUnlock worshipUnlock)
    {
        if (worshipUnlock.Locked)
            return false;

        if (worshipUnlock.RequiredId != null && !GameState.AcquiredWorshipUnlocks.Contains(worshipUnlock.RequiredId))
            return false;

        // The threshold depends only on TierRow, so unlocks in the same row of different gods
        // share one requirement.
        return GameState.GodProgression[worshipUnlock.GodId].TotalWorshipPoints >= WorshipUnlocksHelper.RequiredPointsAmountPerTier[worshipUnlock.TierRow];

    }

    /// <summary>
    /// Order matters here. Offered item totals are accumulated for the local player first, new gods
    /// are detected before the stored progression is overwritten, then a sacrificed citizen is
    /// removed, and finally listeners are notified with the message data.
    /// </summary>
    public static void SynchGodProgressionChanged(GodProgressionChangedMessage msg)
    {
        // Only offerings made by the local player's own character are added to its running totals.
        if (msg.OfferingPlayerId.HasValue && msg.OfferingPlayerId == GameState.LocalPlayer.Character.Character.EntityId && msg.OfferedItemAmounts != null)
        {
            foreach (var (offeredItemId, offeredItemAmount) in msg.OfferedItemAmounts)
            {
                // Adds to an existing total or starts a new one; for example, 3 of an item already
                // offered plus 2 now gives 5.
                if (PlayerGameState.WorshipOfferedItemAmounts.ContainsKey(offeredItemId))
                {
                    PlayerGameState.WorshipOfferedItemAmounts[offeredItemId] += offeredItemAmount;
                }
                else
                {
                    PlayerGameState.WorshipOfferedItemAmounts[offeredItemId] = offeredItemAmount;
                }
            }
        }

        var hasDiscoveredNewGod = false;

        foreach (var (godId, godProgression) in msg.GodProgression)
        {
            var gameStateGodProgression = GameState.GodProgression[godId];

            // A god counts as discovered when its stored level is still 0 and the message raises
            // it; gods marked NoUnlocks never trigger the chat line.
            if (gameStateGodProgression.Level == 0 && godProgression.Level > 0 && !GodsDataBase.GetGodOrMissing(godId).NoUnlocks)
            {
                var god = GodsDataBase.GetGodOrMissing(godProgression.GodId);
                ChatLogManager.SendLocalChatMessage(ChatLogMessage.FormatStringId("Gods_Chat_GodDiscovered", god.Name, ChatMessageType.Normal));
                hasDiscoveredNewGod = true;
            }

            // Only update it after learning about new gods because the GodProgression of an undiscovered god being set to value > 0 is currently used to figure out whether or not a god has been newly discovered.
            gameStateGodProgression.CurrentExperience = godProgression.CurrentExperience;
            gameStateGodProgression.Level = godProgression.Level;
            gameStateGodProgression.TotalWorshipPoints = godProgression.TotalWorshipPoints;
        }

        // The sound plays once per message, even if several gods were discovered together.
        if(hasDiscoveredNewGod)
        {
            SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_offering_unlock_god");
        }
        
        // Handle sacrificed citizen
        if (msg.SacrificedCitizenId.HasValue)
        {
            // Removes the citizen locally, with the sacrificed id wrapped in a
            // RemoveCitizenMessage.
            CitizenController.RemoveCitizen(new RemoveCitizenMessage
            {
                Id = msg.SacrificedCitizenId.Value
            });
        }

        // Listeners receive the message's own dictionaries, not copies, after GameState has
        // already been updated.
        GodProgressionChanged?.Invoke(new GodProgressionChangedArgs()
        {
            GodProgression = msg.GodProgression,
            DeltaWorship = msg.DeltaWorship,
            OfferedItemAmounts = msg.OfferedItemAmounts,
            SacrificedCitizen = msg.SacrificedCitizenId
        });
    }
}

/// <summary>
/// Payload of GodProgressionChanged; SacrificedCitizen is null when no citizen was sacrificed.
/// </summary>
public class GodProgressionChangedArgs
{
    public Dictionary<string, GodProgression> GodProgression;

    public Dictionary<string, GodProgressionDelta> DeltaWorship;

    public Dictionary<string, int> OfferedItemAmounts;

    public System.Guid? SacrificedCitizen;
}

/// <summary>
/// Payload of WorshipPointsChanged, raised only when the two values differ.
/// </summary>
public class WorshipPointsChangedArgs
{
    public int PreviousWorshipPoints;
    public int CurrentWorshipPoints;
}
