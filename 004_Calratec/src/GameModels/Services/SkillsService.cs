/*
 * Sends the local player's changed skills to the server on the player-skills-changed route;
 * nothing is received here.
 */
using Calratec.Graphics;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Skills;
using Shared.Text;

namespace Calratec.GameModels.Services
{
    public static class SkillsService
    {
        public static void Send_PlayerSkillsChanged(PlayerSkillsChangedMessage msg)
        {
            NetworkManager.SendMessage("player-skills-changed", msg);
        }
    }
}
