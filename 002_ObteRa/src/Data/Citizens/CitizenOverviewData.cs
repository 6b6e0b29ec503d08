/*
 * Builds a flattened citizen summary, either from a full CitizenModel or from town overview
 * message data. It copies identity, name, hunger, home building and the current job with its
 * level. Each factory sets its own subset of fields, and the fields it does not set keep their
 * defaults.
 */
using ObteRa.Models.Citizen;
using ObteRa.MessageModels.Towns;
using Shared.Models.Citizens;
using Shared.Text;

namespace ObteRa.Data.Citizens;

public class CitizenOverviewData
{
    // Base Data:
    public Guid Id;

    public required string CitizenBaseId;

    public required StringId Name;

    public bool IsDead;

    // Actual Data:
    public (string JobId, int Level)? CurrentJobLevel;

    public float CurrentHunger;
    public Guid? HomeBuildingId;

    public CitizenAppearance Appearance;

    /// <summary>
    /// Reads the level by indexing JobExperience with the current job id, so an entry for that job
    /// is expected whenever CurrentJob is set.
    /// </summary>
    public static CitizenOverviewData FromCitizenData(CitizenModel citizenModel)
    {
        return new CitizenOverviewData
        {
            HomeBuildingId = citizenModel.HomeBuildingId,
            CitizenBaseId = citizenModel.CitizenBaseId,
            Name = citizenModel.Name,
            IsDead = citizenModel.IsDead,
            Id = citizenModel.Id,
            CurrentHunger = citizenModel.CurrentHunger,
            CurrentJobLevel = citizenModel.CurrentJob == null
                ? null
                : (citizenModel.CurrentJob, citizenModel.JobExperience[citizenModel.CurrentJob].Level),
        };
    }

    /// <summary>
    /// Applies the same job-level rule as FromCitizenData to the town overview message's CurrentJob
    /// and JobExperience.
    /// </summary>
    public static CitizenOverviewData FromTownOverviewData(CitizenTownOverviewData data)
    {
        return new CitizenOverviewData
        {
            Name = data.Name,
            CitizenBaseId = data.CitizenBaseId,
            CurrentHunger = data.CurrentHunger,
            CurrentJobLevel = data.CurrentJob == null ? null : (data.CurrentJob, data.JobExperience[data.CurrentJob].Level),
            HomeBuildingId = data.HomeBuildingId,
            Id = data.Id,
            Appearance = data.Appearance
        };
    }
}
