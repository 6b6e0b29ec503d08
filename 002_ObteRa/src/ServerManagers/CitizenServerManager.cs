using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerManagers;

/// <summary>
/// Changes to the town citizens, told to the players.
/// </summary>
public static class CitizenServerManager
{
    public static void SetCitizenStatusAndSendUpdate(Guid citizenId, CitizenStatus status)
    {
        if (!ServerGameState.TryGetCitizen(citizenId, out var citizen))
        {
            return;
        }

        citizen.Status = status;
        var message = new UpdateCitizensChangedMessage();
        message.Updates.Add(UpdateCitizenMessage.FromCitizenModel(citizen));
        BaseServer.Instance.SendHostMessage("citizens-update-citizen", message, SyncStrategy.SendToAll);
    }
}
