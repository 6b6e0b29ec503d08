/*
 * Holds the loaded player's session state in static fields that other code reads and writes.
 * PlayerLoaded fills these fields from a save model and the full game state, so they hold real
 * data only after it has run. Before that, the collections are empty and the hot bar has four null
 * slots.
 */
using Calratec.Entities.PlayerState;
using ObteRa.ServerServices;
using Shared.Analytics;
using Shared.Models.Player;

namespace Calratec.GameModels;


public static class PlayerGameState
{
    public static string? TrackedQuestId = null;
    public static double TimePlayedInSession = 0;

    public static Dictionary<System.Guid, Dictionary<string, float>> PlayerWorldFlagsFloats = [];
    public static Dictionary<System.Guid, Dictionary<string, string>> PlayerWorldFlagsStrings = [];
    public static Dictionary<System.Guid, Dictionary<string, bool>> PlayerWorldFlagsBooleans = [];
    public static Dictionary<string, int> WorshipOfferedItemAmounts = [];

    public static Dictionary<string, int> FurnitureAmounts = [];

    public readonly static HotBarSlot?[] HotBar = new HotBarSlot?[4];

    public static AnalyticsHandler Analytics = new();

    /// <summary>
    /// The flag, furniture and offering dictionaries are assigned by reference, so later edits
    /// through these fields also change the save model's collections.
    /// </summary>
    public static void PlayerLoaded(GetFullGameStateResponse gameState, PlayerCharacterSaveModel saveModel)
    {
        // From this point onwards read playerworldflags from player model...
        PlayerWorldFlagsFloats = saveModel.PlayerWorldFlagsFloats;
        PlayerWorldFlagsStrings = saveModel.PlayerWorldFlagsStrings;
        PlayerWorldFlagsBooleans = saveModel.PlayerWorldFlagsBooleans;

        FurnitureAmounts = saveModel.SavedFurniture;

        // Makes sure the current game has a flag dictionary of each kind, so callers can index by
        // this game id without checking for a missing key.
        var id = gameState.GameDescription.GameId;
        if (!PlayerWorldFlagsFloats.ContainsKey(id))
            PlayerWorldFlagsFloats[id] = new Dictionary<string, float>();
        if (!PlayerWorldFlagsStrings.ContainsKey(id))
            PlayerWorldFlagsStrings[id] = new Dictionary<string, string>();
        if (!PlayerWorldFlagsBooleans.ContainsKey(id))
            PlayerWorldFlagsBooleans[id] = new Dictionary<string, bool>();

        WorshipOfferedItemAmounts = saveModel.WorshipOfferedItemAmounts;

        TrackedQuestId = saveModel.TrackedQuestId;

        // For example, with two saved slots, slots 0 and 1 are copied and slots 2 and 3 are
        // cleared, so no slot from an earlier load remains.
        for (int i = 0; i < HotBar.Length; i++)
        {
            if (i >= saveModel.SavedHotBar.Count)
            {
                HotBar[i] = null;
                continue;
            }

            var slot = saveModel.SavedHotBar[i];
            if (slot != null)
                HotBar[i] = new(slot.Value.Type, slot.Value.Id);
            else
                HotBar[i] = null;
        }
    }
}
