/*
 * Sets a world flag; if the controller accepts it, re-checks which world quests are now available,
 * then broadcasts the value as read back from ServerGameState.WorldFlags rather than the values
 * passed in.
 */
using ObteRa.MessageModels;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;

namespace ObteRa.ServerManagers
{
    public static class WorldFlagsServerManager
    {
        public static void SetFlagValue(
            string flagName,
            int? intValue, 
            float? floatValue = null)
        {
            if (!WorldFlagsSController.SetFlag(flagName, intValue, floatValue, false))
            {
                return;
            }

            QuestsServerManager.CheckAndAddAvailableWorldQuests(true);
        
            WorldFlagsServerService.Send_WorldFlagChanged(new WorldFlagChangedMessage
            {
                WorldFlagName = flagName,
                WorldFlagValue = ServerGameState.WorldFlags[flagName]
            });
        }
    }
}
