/*
 * Syncs the robot boss between clients. Outgoing sync and damage messages are sent on the same
 * routes their handlers listen on. Incoming messages are delivered to the first entity whose
 * controller is a RobotBossController, and the search stops there. Nothing happens when no such
 * entity exists.
 */
using Calratec.Entities.Controllers.RobotBossController;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.RobotBoss;

namespace Calratec.GameModels.Services
{
    public static class RobotBossService
    {
        public static void SendSyncRobotBossMessage(SyncRobotBossMessage msg)
        {
            NetworkManager.SendMessage("robot-boss-sync", msg);
        }

        [EventBus("robot-boss-sync")]
        public static void OnReceive_SyncRobotBossMessage(SyncRobotBossMessage msg)
        {
            // A client that owns the current world ignores sync messages; only non-owners apply
            // them.
            if (GameState.DoWeOwnCurrentWorld())
                return;

            foreach (var entity in GameState.EntitySystem.GetEntityWrappers())
            {
                if (entity.Controller is not RobotBossController robotBossController)
                    continue;

                robotBossController.ReceiveSync(msg);
                return;
            }
        }

        public static void SendRobotBossDamagedMessage(RobotBossDamagedMessage msg)
        {
            NetworkManager.SendMessage("robot-boss-damaged", msg);
        }

        [EventBus("robot-boss-damaged")]
        public static void OnReceive_RobotBossDamagedMessage(RobotBossDamagedMessage msg)
        {
            foreach (var entity in GameState.EntitySystem.GetEntityWrappers())
            {
                if (entity.Controller is not RobotBossController robotBossController)
                    continue;

                // A boss without a head shows no damage, but the loop still returns, so no other
                // boss is checked.
                robotBossController.Head?.Damaged(msg.Damage, msg.DamageVfxType);

                return;
            }
        }
    }
}
