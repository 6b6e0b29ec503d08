/*
 * Sends cheat unlock requests and reacts to the server's reward-unlocked notice. Both cheat
 * senders return without sending anything unless cheats are enabled in the client config. On an
 * unlock, the controller records the reward first. A localized chat note is then built from the
 * reward's name according to the unlock type. Finally, a reward-unlocked event is raised on the
 * client event bus for other listeners.
 */
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Models;
using Calratec.GameModels.Controllers;
using Shared.Text;
using System.Text;

namespace Calratec.GameModels.Services
{
    public static class RewardService
    {
        public static void Send_CheatUnlockAll()
        {
            if (!GameState.Config.CheatsEnabled) return;
            NetworkManager.SendMessage("reward-unlock-all-cheat", string.Empty);
        }

        public static void Send_CheatUnlockReward(string rewardId)
        {
            if (!GameState.Config.CheatsEnabled) return;
            NetworkManager.SendMessage("reward-unlock-cheat", rewardId);
        }

        [EventBus("reward-was-unlocked")]
        public static void OnReceive_RewardWasUnlocked(RewardWasUnlockedMessage msg)
        {
            // Local state is updated before the chat note and the event, so listeners of the event
            // raised at the end run after the controller has recorded the unlock.
            RewardsController.SyncRewardWasUnlocked(msg.Id);

            RewardData rewardData = RewardDataBase.GetRewardOrMissing(msg.Id);
            // The reward name is written into the builder once and then inserted into the format
            // string chosen by the unlock type.
            StringBuilder sb = new StringBuilder();
            rewardData.GetName(sb);

            switch (msg.UnlockType)
            {
                case RewardUnlockType.University:
                {
                    ChatLogManager.SendLocalChatMessage(
                        string.Format(StringDefinitions.GetString("Progression_UnlockAcquired_University"),
                            sb.ToString()), ChatMessageType.Note);
                    break;
                }
                case RewardUnlockType.Spell:
                {
                    ChatLogManager.SendLocalChatMessage(
                        string.Format(StringDefinitions.GetString("Progression_UnlockAcquired_UnlockSpell"),
                            sb.ToString()), ChatMessageType.Note);
                    break;
                }
                case RewardUnlockType.Skill:
                {
                    ChatLogManager.SendLocalChatMessage(
                        string.Format(StringDefinitions.GetString("Progression_UnlockAcquired_UnlockSpell"),
                            sb.ToString()), ChatMessageType.Note);
                    break;
                }
                // Town build licenses post no chat note but still reach the event below.
                case RewardUnlockType.TownBuildLicense:
                    break;
                // Any unlock type not listed here throws, which also skips the event at the end.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The event carries rewardData.Id, taken from the database lookup, with a true flag
            // passed through to the event bus.
            Globals.Game.ClientEventBusManager.SendEvent("reward-unlocked", rewardData.Id, true);
        }
    }
}
