/*
 * Forwards each world-flag change from the server to WorldFlagsController, passing the whole
 * message.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services;

public static class WorldFlagsService_OnReceive
{
    [EventBus("world-flag-changed", isClientListener: true)]
    static void OnReceive_WorldFlagChanged(WorldFlagChangedMessage msg)
    {
        Controllers.WorldFlagsController.SynchWorldFlagChanged(msg);
    }
}
