/*
 * Sends and receives the game time on the same set-time route. Received times are applied through
 * TimeController.SetTime, while SendTime only posts the message and does not set the local time.
 */
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services
{
    public static class TimeService
    {
        [EventBus("set-time")]
        public static void OnReceive_Time(TimeMessage message)
        {
            TimeController.SetTime(message.Time);
        }

        public static void SendTime(TimeMessage message)
        {
            NetworkManager.SendMessage("set-time", message);
        }
    }
}
