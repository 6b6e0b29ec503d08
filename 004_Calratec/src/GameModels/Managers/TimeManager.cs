/*
 * Sets the local clock from the time in a full game-state response.
 */
using ObteRa.ServerServices;
using Calratec.GameModels.Controllers;

namespace Calratec.GameModels.Managers;

public static class TimeManager
{
    public static void SyncFullGameState(GetFullGameStateResponse message)
    {
        TimeController.SetTime(message.Time);
    }
}
