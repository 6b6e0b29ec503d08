using ObteRa.Database;
using ObteRa.MessageModels.Favour;
using ObteRa.ServerControllers;
using ObteRa.Server;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using DorleZa.Shared.Helpers;
using Shared.Models.Player;
using ObteRa.ServerManagers;

namespace ObteRa.ServerManagers;
public static class SkillsServerManager
{
    // This could just be the server controller...
    // But I dont want the host to increase it
    // because of maybe authority issues later
    public static void UpdateSkillLevel(PlayerCharacterModel characterModel, string skillId, int newLevel, SyncStrategy syncStrategy)
    {
        // Nothing is sent when the controller refuses the increase, so clients only hear about
        // levels the server accepted.
        if (!SkillsSController.IncreaseSkillLevel(characterModel, skillId, newLevel))
        {
            return;
        }

        // UpdatedFavours is left empty on purpose; this message only carries the new current
        // favour point total after the level change.
        FavourServerService.Send_UpdateFavours(new UpdateFavourMessage()
        {
            UpdatedFavours = [],
            CharacterId = characterModel.EntityId,
            NewCurrentFavourPoints = characterModel.Skills.CurrentFavourPoints
        }, syncStrategy);
    }
}
