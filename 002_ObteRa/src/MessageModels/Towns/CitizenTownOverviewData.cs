using ObteRa.Models.Citizen;
using Shared.Models.Citizens;
using Shared.Text;

namespace ObteRa.MessageModels.Towns;

/// <summary>
/// What a town's overview shows of one of its citizens: who it is and how it looks, its home and
/// slot, its hunger and its jobs.
/// </summary>
public class CitizenTownOverviewData
{
    public Guid Id;
    public StringId Name;
    public string CitizenBaseId = "";
    public CitizenAppearance Appearance = new();
    public Guid? HomeBuildingId;
    public Guid? CitizenSlotId;
    public float CurrentHunger;
    public string? CurrentJob;
    public Dictionary<string, JobProgress> JobExperience = new();

    public static CitizenTownOverviewData FromCitizenModel(CitizenModel citizen) => new()
    {
        Id = citizen.Id,
        Name = citizen.Name,
        CitizenBaseId = citizen.CitizenBaseId,
        Appearance = citizen.Appearance,
        HomeBuildingId = citizen.HomeBuildingId,
        CitizenSlotId = citizen.CitizenSlotId,
        CurrentHunger = citizen.CurrentHunger,
        CurrentJob = citizen.CurrentJob,
        JobExperience = citizen.JobExperience,
    };
}
