/*
 * Handles raid lifecycle messages from the server and sends raid-related requests. New, update and
 * remove pushes drive RaidController. Update and remove messages each carry a message that is
 * passed to HandleRaidMessage before the raid state changes. The cheat senders target a town by
 * id, with spawn also naming a raid data id, and a war declaration is sent by the item instance
 * used.
 */
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Raids;

namespace Calratec.GameModels.Services
{
    public static class RaidsService
    {
        [EventBus("new-raid")]
        public static void OnReceive_NewRaid(NewRaidMessage msg)
        {
            RaidController.NewRaid(msg.RaidInstanceModel);
        }

        [EventBus("update-raid")]
        public static void OnReceive_UpdateRaid(UpdateRaidMessage msg)
        {
            // The raid's accompanying message is handled before UpdateRaid applies the new state.
            RaidController.HandleRaidMessage(msg.RaidId, msg.Message);
            RaidController.UpdateRaid(msg);
        }

        [EventBus("remove-raid")]
        public static void OnReceive_RemoveRaid(RemoveRaidMessage msg)
        {
            // HandleRaidMessage runs ahead of RemoveRaid, so it receives the raid id before the
            // controller processes the removal.
            RaidController.HandleRaidMessage(msg.RaidId, msg.Message);
            RaidController.RemoveRaid(msg.RaidId);
        }

        public static void Send_CheatSpawnRaid(Guid targetTownId, string raidDataId)
        {
            NetworkManager.SendMessage("cheat-spawn-raid", new SpawnRaidCheatMessage
            {
                RaidDataId = raidDataId,
                TargetTownId = targetTownId
            });
        }

        public static void Send_CheatArriveRaid(Guid targetTownId)
        {
            NetworkManager.SendMessage("cheat-arrive-raid", new ArriveRaidCheatMessage
            {
                TargetTownId = targetTownId
            });
        }

        public static void Send_CheatBeatRaid(Guid targetTownId)
        {
            NetworkManager.SendMessage("cheat-beat-raid", new BeatRaidCheatMessage
            {
                TargetTownId = targetTownId
            });
        }

        public static void Send_CheatFailRaid(Guid targetTownId)
        {
            NetworkManager.SendMessage("cheat-fail-raid", new FailRaidCheatMessage
            {
                TargetTownId = targetTownId
            });
        }

        /// <summary>
        /// Only the item instance id is sent; the message names no town or raid.
        /// </summary>
        public static void Send_UseWarDeclaration(Guid itemInstanceId)
        {
            NetworkManager.SendMessage("use-war-declaration", new UseWarDeclarationMessage
            {
                ItemInstanceId = itemInstanceId
            });
        }
    }
}
