using ObteRa.Data.Citizens;
using ObteRa.Models.Buildings;

namespace Calratec.GameModels.Models.Citizens;

/// <summary>
/// One slot of a building that a citizen can live or work in. Citizen holds the overview data of
/// the citizen in the slot once the client knows it; CitizenId is set from the server's slot model.
/// </summary>
public class CitizenSlot
{
    public Guid Id;
    public Guid BuildingId;
    public Guid? CitizenId;
    public CitizenOverviewData? Citizen;
    public Guid? AssociatedJobId;
    public string? JobBaseId;

    public bool IsOccupied => CitizenId.HasValue;

    public CitizenSlot(CitizenSlotModel model)
    {
        Id = model.Id;
        BuildingId = model.BuildingId;
        CitizenId = model.CitizenId;
        AssociatedJobId = model.AssociatedJobId;
        JobBaseId = model.JobBaseId;
    }
}
