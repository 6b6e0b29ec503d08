/*
 * Carries quest traffic between client and server. Outgoing methods send finish, event,
 * interaction-type, add and hand-in requests on fixed routes without waiting for a reply. Incoming
 * world-quest additions and updates go straight to QuestsManager for everyone. Personal-quest
 * messages are first matched against the local player's entity id and are dropped with a warning
 * when they name another character.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Quests;
using Calratec.Multiplayer.Chat;
using Shared.Models.Quests.Objectives;
using static DorleZa.Shared.Helpers.WarningHelper;

namespace Calratec.GameModels.Services
{
    public static class QuestsService
    {
        public static void SendTryFinishQuest(FinishQuestMessage msg)
        {
            NetworkManager.SendMessage("quests-try-finish-quest", msg);
        }

        /// <summary>
        /// Uses the same message type as SendTryFinishQuest; only the route name tells the two
        /// requests apart.
        /// </summary>
        public static void SendCheatFinishQuest(FinishQuestMessage msg)
        {
            NetworkManager.SendMessage("quests-force-finish-quest", msg);
        }

        public static void SendQuestEvent(QuestEventMessage msg)
        {
            NetworkManager.SendMessage("quest-event", msg);
        }

        /// <summary>
        /// Builds the message itself from the enum value, so callers pass only the interaction
        /// type.
        /// </summary>
        public static void SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType type)
        {
            NetworkManager.SendMessage("quests-player-objective-interaction-type", new PlayerObjectiveInteractionTypeMessage
            {
                Type = type
            });
        }

        public static void Send_TryAddNpcQuest(TryAddNpcQuestMessage msg)
        {
            NetworkManager.SendMessage("quests-try-add-quest", msg);
        }

        public static void Send_TryPerformHandInObjective(TryPerformHandInObjectiveMessage msg)
        {
            NetworkManager.SendMessage("quests-perform-hand-in", msg);
        }

        [EventBus("quests-add-world-quests")]
        public static void OnReceive_AddWorldQuests(AddQuestsMessage msg)
        {
            QuestsManager.AddWorldQuests(msg);
        }

        [EventBus("quests-add-personal-quests")]
        public static void OnReceive_AddPersonalQuests(AddPersonalQuestsMessage msg)
        {
            // Personal quests belong to one character. A message for any id other than the local
            // player's is logged and ignored, so another character's quests are never added here.
            if (GameState.LocalPlayer.EntityId != msg.CharacterId)
            {
                Warning(
                    $"Received a {nameof(AddPersonalQuestsMessage)} for character ID: {msg.CharacterId} but local player character ID is: {GameState.LocalPlayer.EntityId}");
                return;
            }

            QuestsManager.AddPersonalQuests(msg);
        }

        [EventBus("quests-update-world-quests")]
        public static void OnReceive_UpdateWorldQuests(UpdateQuestsMessage msg)
        {
            QuestsManager.UpdateWorldQuests(msg);
        }

        [EventBus("quests-update-personal-quests")]
        public static void OnReceive_UpdatePersonalQuests(UpdatePersonalQuestsMessage msg)
        {
            // Same guard as the add handler, so updates meant for other characters never reach
            // QuestsManager.
            if (GameState.LocalPlayer.EntityId != msg.CharacterId)
            {
                Warning(
                    $"Received a {nameof(UpdatePersonalQuestsMessage)} for character ID: {msg.CharacterId} but local player character ID is: {GameState.LocalPlayer.EntityId}");
                return;
            }

            QuestsManager.UpdatePersonalQuests(msg);
        }
    }
}
