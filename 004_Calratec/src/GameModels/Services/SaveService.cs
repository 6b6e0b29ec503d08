/*
 * Registers event-bus handlers for the save-started and save-finished events; each receives a bool
 * and performs no work.
 */
using ObteRa.EventBus;

namespace Calratec.GameModels.Services
{
    public static class SaveService
    {
        [EventBus("save-started")]
        public static void OnReceive_SaveStarted(bool placeholder)
        {

        }

        [EventBus("save-finished")]
        public static void OnReceive_SaveFinished(bool placeholder)
        {

        }
    }
}
