/*
 * Sends a run-server-script request to the server without waiting for a result; the static sender
 * needs no instance of the class.
 */
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services
{
    public class ServerScriptsService
    {
        public static void Send_RunServerScript(RunServerScriptMessage msg)
        {
            NetworkManager.SendMessage("server-scripts-run", msg);
        }

        public ServerScriptsService()
        {
        }
    }
}
