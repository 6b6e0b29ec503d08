/*
 * Tracks raids in GameState.Raids from server messages and turns numbered raid message codes into
 * local chat lines and sound cues for the raid's target town. New raids and full syncs store
 * models by id, updates change progress and state only on raids already known, and removal drops
 * the id. For the approach announcement, the vector from the raid's start to the town centre picks
 * one of eight localized keys.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Models;
using Calratec.Multiplayer.Chat;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Raids;
using ObteRa.Models;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models.Raids;
using Shared.Text;

namespace Calratec.GameModels.Controllers;

public static class RaidController
{
    /// <summary>
    /// Indexed by the 8-way direction value computed in GetDirectionApproachKey, so reordering the
    /// entries changes which text each direction shows.
    /// </summary>
    public static readonly StringId[] DirectionApproachKeys =
    [
        "Raid_Chat_Approaching_East",
        "Raid_Chat_Approaching_Southeast",
        "Raid_Chat_Approaching_South",
        "Raid_Chat_Approaching_Southwest",
        "Raid_Chat_Approaching_West",
        "Raid_Chat_Approaching_Northwest",
        "Raid_Chat_Approaching_North",
        "Raid_Chat_Approaching_Northeast",
    ];

    public static void NewRaid(RaidInstanceModel raid)
    {
        // Indexer assignment, so a raid sent again replaces the stored model.
        GameState.Raids[raid.Id] = raid;
    }

    public static void UpdateRaid(UpdateRaidMessage msg)
    {
        // Updates for raids the client doesn't hold are dropped.
        if (!GameState.Raids.TryGetValue(msg.RaidId, out var raid)) return;

        raid.CurrentProgress = msg.Progress;
        // The message's state value is cast straight to RaidState, so both sides must use the same
        // numbering.
        raid.State = (RaidInstanceModel.RaidState)msg.RaidState;
    }

    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        GameState.Raids.Clear();
        foreach (var raid in msg.Raids.Values)
        {
            GameState.Raids[raid.Id] = raid;
        }
    }

    public static void RemoveRaid(Guid raidId)
    {
        GameState.Raids.Remove(raidId);
    }

    /// <summary>
    /// Converts the vector to a float direction and then to an integer used as an index into the
    /// eight keys; any index outside 0 to 7 would throw.
    /// </summary>
    public static StringId GetDirectionApproachKey(Vector2 directionVector)
    {
        var floatDirection = directionVector.ToFloatDirection();
        var idxDirection = floatDirection.DirectionTo8IntDirection();
        return DirectionApproachKeys[idxDirection];
    }

    /// <summary>
    /// Unknown raids or target towns make the whole message a no-op.
    /// </summary>
    public static void HandleRaidMessage(Guid raidId, byte messageId)
    {
        // The id is unknown by the client, silently ignore the messages.
        if (!GameState.Raids.TryGetValue(raidId, out var raid))
            return;

        // Skip unknown towns
        if (!GameState.Towns.TryGetValue(raid.TargetTownId, out var town))
            return;

        // Code 1 announces the approach with its direction, 2 the arrival, 3 a beaten raid and 4 a
        // failed one; any other code does nothing.
        if (messageId == 1)
        {
            //from the direction of
            var centerTilePos = town.Model.TileBounds.Center.ToVector2() * SharedGlobals.TileSize;
            // The town centre is in tiles and is scaled by TileSize into the same units as the
            // raid's start position; the difference points from the start toward the town.
            var newOrigin = raid.StartPosition;
            var directionVector = centerTilePos - newOrigin;

            // The direction key's text is formatted with the town's localized name.
            ChatLogManager.SendLocalChatMessage(
                GetDirectionApproachKey(directionVector).GetTranslation(town.Model.GetLocalizedName()),
                ChatMessageType.System);
            SoundPlayer.PlayEventOneShot("event:/environment/Village raids/village_raid_announce", 1f);
        }
        else if (messageId == 2)
        {
            ChatLogManager.SendLocalChatMessage(
                Shared.Text.StringDefinitions.GetFormatString("Raid_Chat_Arrived", town.Model.GetLocalizedName()),
                ChatMessageType.System);
            SoundPlayer.PlayEventOneShot("event:/environment/Village raids/village_raid_start", 1f);
        }
        else if (messageId == 3)
        {
            ChatLogManager.SendLocalChatMessage(
                Shared.Text.StringDefinitions.GetFormatString("Raid_Chat_Beaten", town.Model.GetLocalizedName()),
                ChatMessageType.System);
            SoundPlayer.PlayEventOneShot("event:/environment/Village raids/village_raid_end_success", 1f);
        }
        else if (messageId == 4)
        {
            ChatLogManager.SendLocalChatMessage(
                Shared.Text.StringDefinitions.GetFormatString("Raid_Chat_Failed", town.Model.GetLocalizedName()),
                ChatMessageType.System);
            SoundPlayer.PlayEventOneShot("event:/environment/Village raids/village_raid_end_fail", 1f);
        }
    }
}
