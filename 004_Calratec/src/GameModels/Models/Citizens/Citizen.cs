/*
 * Holds a citizen's model and stats on the client. The constructor and later full responses
 * rebuild both from a GetCitizenResponse. Update messages overwrite the model's fields one at a
 * time and replace the stats dictionary.
 */
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using Shared.Models.Stats;

namespace Calratec.GameModels.Models.Citizens;

/// <summary>
/// A citizen the client is listening to. Updates change this object in place, so references held
/// by the UI stay valid.
/// </summary>
public class Citizen
{
    public CitizenModel Model;
    public Dictionary<string, Stat> CitizenStats;

    public Citizen(GetCitizenResponse response)
    {
        UpdateFromGetResponseAndBuilding(response);
    }

    public void UpdateFromGetResponseAndBuilding(GetCitizenResponse response)
    {
        // Replaces Model with a new object. UpdateFromUpdateMessage differs: it keeps the same
        // Model instance and writes into it.
        Model = response.ToCitizenModel();
        CitizenStats = response.Stats;
    }

    public void UpdateFromUpdateMessage(UpdateCitizenMessage update)
    {
        // Relies on Model already existing, which the constructor guarantees by building it first.
        Model.Status = update.Status;
        Model.HomeBuildingId = update.HomeBuildingId;
        Model.Auras = update.Auras;
        Model.JobExperience = update.JobExperience;
        Model.Name = update.Name;
        Model.CurrentHunger = update.CurrentHunger;
        Model.SpawnPosition = update.SpawnPosition;
        Model.CurrentWorldId = update.CurrentWorldId;
        Model.Loyalty = update.Loyalty;
        Model.LoyaltyLevel = update.LoyaltyLevel;
        Model.PersonalQuestStatus = update.PersonalQuestStatus;
        Model.ActiveRequestState = update.ActiveRequestState;
        CitizenStats = update.CitizenStats;
    }
}
