/*
 * Reacts to events from the event bus by playing altar dialogue and music stingers. Each static
 * handler is bound to an event name by its EventBus attribute and receives that event's payload.
 * When a reward is unlocked while the altar window is open, the handler picks the matching god's
 * hand-in dialogue. Updates to several Vulcan world flags play stingers, and one of them also
 * opens a dialogue. No state is kept here; the handlers read PlayerUi and GameState.
 */
using Calratec.CandideUI;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.Graphics.Fonts;
using Calratec.Sound;
using ObteRa;
using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.MessageModels.Gods.Worship;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Shared;
using Shared.Helpers;
using Shared.Models.Gods;
using SharpDX.DXGI;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Calratec.GameModels.Systems;

public static class ClientDirectorSystem
{
    
    [EventBus("world-item-looted", ignoreRemote: true)]
    static void OnItemLooted(string itemId)
    {
    }

    [EventBus("reward-unlocked", ignoreRemote: true)]
    static void OnRewardUnlocked(string rewardId)
    {
        // Nothing happens unless the altar window exists and is visible, and any reward id not
        // listed below is ignored as well.
        var window = PlayerUi.AltarWindow;
        if (window != null && window.Visible)
        {
            if (rewardId == "reward:minerva:tier:1")
            {
                // For the Minerva tier 1 reward, the top bar first receives a progression-changed
                // event carrying a newly built progression for minerva and empty delta and
                // offering maps; the hand-in dialogue plays after that.
                PlayerUi.AltarWindow.AltarTopBar.WorshipManagerOnGodProgressionChanged(new GodProgressionChangedArgs()
                {
                    DeltaWorship = new Dictionary<string, GodProgressionDelta>(),
                    GodProgression = new Dictionary<string, GodProgression>()
                    {
                        { "minerva", new GodProgression("minerva") },
                    },
                    OfferedItemAmounts = new Dictionary<string, int>()
                });
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/minerva/minerva", "Minerva_OwlQuestHandIn");
            }
            else if (rewardId == "reward:mars:pottery:0")
            {
                // Each branch names a dialogue file of the form altar/god/god and a node key of
                // the form God_QuestNHandIn.
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/mars/mars", "Mars_Quest1HandIn");
            }
            else if (rewardId == "reward:mars:clay_pit:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/mars/mars", "Mars_Quest2HandIn");
            }
            else if (rewardId == "reward:vulcan:quarry:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/vulcan/vulcan", "Vulcan_Quest1HandIn");
            }
            else if (rewardId == "reward:vulcan:ballista:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/vulcan/vulcan", "Vulcan_Quest2HandIn");
            }
            else if (rewardId == "reward:vulcan:blacksmith:1")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/vulcan/vulcan", "Vulcan_Quest3HandIn");
            }
            else if (rewardId == "reward:diana:well")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/diana/diana", "Diana_Quest1HandIn");
            }
            else if(rewardId == "reward:diana:leatherworker:1")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/diana/diana", "Diana_Quest2HandIn");
            }
            else if (rewardId == "reward:mercury:market:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/mercury/mercury", "Mercury_Quest1HandIn");
            }
            else if(rewardId == "reward:mercury:university:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/mercury/mercury", "Mercury_Quest2HandIn");
            }
            else if(rewardId == "reward:venus:beer_dolium")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/venus/venus", "Venus_Quest1HandIn");
            }
            else if (rewardId == "reward:venus:wine_dolium")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/venus/venus", "Venus_Quest2HandIn");
            }
            else if (rewardId == "reward:ceres:farmstead:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/ceres/ceres", "Ceres_Quest1HandIn");
            }
            else if (rewardId == "reward:ceres:bakery:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/ceres/ceres", "Ceres_Quest2HandIn");
            }
            else if (rewardId == "reward:ceres:watermill:0")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/ceres/ceres", "Ceres_Quest3HandIn");
            }
            else if (rewardId == "reward:ceres:garum_dolium")
            {
                PlayerUi.AltarWindow.PlayDialogueReaction(null, "altar/ceres/ceres", "Ceres_Quest4HandIn");
            }
        }
    }

    [EventBus("world-flag-updated", ignoreRemote: true)]
    static void OnWorldFlagUpdated(WorldFlagUpdatedArgs args)
    {
        var id = args.WorldFlagId;

        if(id == "vulcan_released")
        {
            // An update whose IntValue1 is 0 is ignored; only a nonzero value plays the stinger
            // and opens the Vulcan_Released dialogue.
            if (args.Value.IntValue1 == 0)
            {
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/music/stingers/guardian_of_minerva_nest_discovered_2", 1.0f, 1.0f);

            // The dialogue opens with no entity and no citizen in its context.
            PlayerUi.ShowDialogueWindow(new CandideDialogueContext()
            {
                EntityId = null,
                CurrentCitizenId = null,
            }, "altar/vulcan/vulcan", null, 16, "Vulcan_Released");
        }
        else if(id == "vulcan_pot_lever_1" || id == "vulcan_pot_lever_2" || id == "vulcan_pot_lever_3" || id == "vulcan_pot_lever_4")
        {
            // An update to any of the four lever flags triggers this check. The check reads all
            // four flags from GameState.WorldFlags rather than from args, and a missing flag
            // counts as 0. The stinger plays on each such update while all four read 1, for
            // example when the last of them is set.
            if(WorldFlagsHelper.GetIntValue(GameState.WorldFlags, "vulcan_pot_lever_1", 0) == 1 
                && WorldFlagsHelper.GetIntValue(GameState.WorldFlags, "vulcan_pot_lever_2", 0) == 1
                && WorldFlagsHelper.GetIntValue(GameState.WorldFlags, "vulcan_pot_lever_3", 0) == 1
                && WorldFlagsHelper.GetIntValue(GameState.WorldFlags, "vulcan_pot_lever_4", 0) == 1)
            {
                SoundPlayer.PlayEventOneShot("event:/music/stingers/secret_big_discovered_dungeon", 1.0f, 1.0f);
            }
        }
        else if (id == "vulcan_temple_opened")
        {
            // Same zero check as vulcan_released; a nonzero value plays the same stinger but opens
            // no dialogue.
            if (args.Value.IntValue1 == 0)
            {
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/music/stingers/guardian_of_minerva_nest_discovered_2", 1.0f, 1.0f);
        }
    }
}
