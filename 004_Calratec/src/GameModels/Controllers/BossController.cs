using System;
using System.Collections.Generic;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer.Services;
using DorleZa.Shared;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Bosses;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Text;
using Calratec.Multiplayer.Chat;

namespace Calratec.GameModels.Controllers;

public static class BossController 
{
    public static void UpdateBossLocation(BossLocationModel model) 
    {
        GameState.BossLocations[model.Id] = model;
    }

    /// <summary>
    /// Replaces both boss dictionaries with the server's full state, and clears the fights as well
    /// so none from before the sync are left behind.
    /// </summary>
    public static void SyncFullSyncGameState(GetFullGameStateResponse gameStateResponse) 
    {
        GameState.BossLocations.Clear();
        GameState.ActiveBossFights.Clear();

        foreach (var (id, model) in gameStateResponse.BossLocations) 
        {
            GameState.BossLocations.Add(id, model);
        }
        
        foreach (var (id, model) in gameStateResponse.BossFights) 
        {
            GameState.ActiveBossFights.Add(id, model);
        }
    }

    public static void UpdateBossFight(BossFightModel msg)
    {
        var bossDatum = Shared.Data.BossDataBase.GetBossOrNull(msg.BossId);
        // A boss id this client has no data for is treated as missing data, and the client
        // disconnects instead of tracking an unknown fight.
        if (bossDatum == null) 
        {
            ConnectService.ErrorDisconnect(DisconnectReason.MissingData,
                StringDefinitions.GetFormatString("ConnectionError_Content2", msg.BossId, "0x1"));
            return;
        }

        //If the boss has just been created and never sent to us before...
        if (msg.CurrentHealth == msg.MaxHealth && !GameState.ActiveBossFights.ContainsKey(msg.BossFightId)) 
        {
            CinematicHandler.PlayZoneIntro(bossDatum.Name.GetTranslation(), DorleZa.Shared.Content.SpriteSheet(bossDatum.IntroTopSheet), DorleZa.Shared.Content.SpriteSheet(bossDatum.IntroBottomSheet));
            if (msg.BossFightLocationId.HasValue && GameState.BossLocations.TryGetValue(msg.BossFightLocationId.Value, out var location)) 
            {
                // When the boss already has zero health, this returns before the fight is stored,
                // so the location stays in its old state and the fight is not added to
                // ActiveBossFights.
                if (msg.CurrentHealth <= 0)
                    return;

                location.LocationState = BossLocationState.ActiveBoss;
                UpdateBossLocation(location);
            }
        }
        
        // Storing the fight after the check above is what keeps the intro from playing again for
        // the same fight id.
        GameState.ActiveBossFights[msg.BossFightId] = msg;
    }

    public static void RemoveBossFight(Guid bossFightId, bool despawned, bool defeated) 
    {
        //This should always have a boss or it means we had an active fight without a boss
        if (!GameState.ActiveBossFights.Remove(bossFightId, out var bossFight))
            return;
        
        //Hopeful OST is stored in memory, and doesn't persist between game sessions
        if (defeated) 
        {
            if (bossFight.BossId == "boss:minervas_owl") 
            {
                Sound.MusicAmbienceSystems.MusicSoundState.ShouldPlayHopefulStartOfDay = true;
            }//Bosses with different music states should set a stickiness when they are defeated, so that their battle
            // music will remain for a little bit before returning to zone music.
            else 
            {
                var bossDatum = BossDataBase.GetBossOrNull(bossFight.BossId);
                // The stickiness is only applied when it is positive; zero or missing data leaves
                // the music as it is.
                if (bossDatum != null && bossDatum.BossMusicStickinessOnDefeat > 0)
                    Sound.MusicAmbienceSystems.MusicSoundState.KeepPlayingCurrentSoundFor(bossDatum.BossMusicStickinessOnDefeat);
            }
        }
        
        //If this was a despawned boss through an expedition or something, this boss is a little more personal and that
        // should be known to the players.
        if (despawned && bossFight.BossDespawnMessage.HasValue)
            Multiplayer.Chat.ChatLogManager.SendLocalChatMessage(
                ChatLogMessage.AsStringId(bossFight.BossDespawnMessage.Value, ChatMessageType.System, false, null));
    }

    public static void UpdateBoss(BossUpdateMessage msg) 
    {
        if (!GameState.ActiveBossFights.TryGetValue(msg.BossFightId, out var bossFight))
            return;
        
        // Updates are applied only to fights already tracked; an update for an unknown fight id is
        // dropped and does not create the fight.
        bossFight.CurrentHealth = msg.CurrentHealth;
        bossFight.MaxHealth = msg.MaxHealth;
        bossFight.CurrentBossLocation.X = msg.Position.X;
        bossFight.CurrentBossLocation.Y = msg.Position.Y;
    }
    
    public static void UpdateMusicBoss(BossMusicUpdateMessage msg) 
    {
        if (!GameState.ActiveBossFights.TryGetValue(msg.BossFightId, out var bossFight))
            return;
        
        bossFight.ForceBossMusicParameter = msg.Parameter;
    }
    
    public static void UpdateBoss(BossWorldLockMessage msg) 
    {
        if (!GameState.ActiveBossFights.TryGetValue(msg.BossFightId, out var bossFight))
            return;
        
        bossFight.WorldLocked = msg.Locked;
    }
    
}
