/*
 * Snapshot of one citizen's name, job, hunger, loyalty, appearance, stats and experience, used to
 * fill display widgets. FromCitizen copies the model fields and then derives the job level caps
 * from the upgrade level of the citizen's home building. Experience values are filled only when
 * the citizen has a current job.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Citizens;
using Shared.Models.Construction;
using Shared.Models.Stats;
using Shared.Text;

namespace Calratec.CandideUI.JobUiNew.Components;

public struct CitizenDisplayData
{
    public string JobName;
    public StringId Name;
    public float ExperienceRequiredToLevelUp;
    public int Level;
    /// <summary>
    /// Both caps stay null when there is no job, no building is found, or the upgrade level is out
    /// of range.
    /// </summary>
    public int? CurrentMaximumJobLevel;
    public int? NextMaximumJobLevel;
    public float CurrentExperience;
    public float CurrentHunger;
    public Dictionary<string, Stat> CitizenStats;
    public Guid CitizenId;
    /// <summary>
    /// Because these two fields are required, every object initializer must set them, as
    /// FromCitizen does.
    /// </summary>
    public required int LoyaltyLevel;
    public required float CurrentLoyalty;
    public CitizenAppearance Appearance;

    public static CitizenDisplayData FromCitizen(Citizen citizen)
    {
        // When no job is found, JobName stays null and the level-cap block below is skipped.
        var job = JobDataBase.GetJobOrNull(citizen.Model.CurrentJob);

        var data = new CitizenDisplayData()
        {
            Name = citizen.Model.Name,
            JobName = job?.GetName(citizen.Model.Appearance.IsMale),
            CurrentHunger = citizen.Model.CurrentHunger,
            CitizenStats = citizen.CitizenStats,
            CitizenId = citizen.Model.Id,
            CurrentLoyalty = citizen.Model.Loyalty,
            LoyaltyLevel = citizen.Model.LoyaltyLevel,
            Appearance  = citizen.Model.Appearance
        };
        
        // Max level upgrade steps
        if (job != null && 
            GameState.TryGetBuilding(citizen.Model.HomeBuildingId, out Building building))
        {
            var constructionData = ConstructionDataBase.GetConstructionOrNull(building.Model.ConstructionId);
            if (constructionData == null)
            {
                WarningHelper.Warning($"CitizenDisplayData: ConstructionData was null for {building.Model.ConstructionId}");
            }
            else
            {
                // The building's upgrade level indexes the job's MaxLevelUpgradeSteps. The current
                // cap is the entry at that level, and the next cap is the entry one above.
                // Example: steps [5, 10, 15] at level 1 give a current cap of 10 and a next cap of
                // 15; at level 2 they give 15 and a null next cap.
                var currentLevel = constructionData.UpgradeLevel;
                if (currentLevel < 0 
                    || currentLevel >= job.MaxLevelUpgradeSteps.Length)
                {
                    WarningHelper.Warning("CitizenDisplayData: Building upgrade level is outside the array length for the job's MaxLevelUpgradeSteps");
                }
                else
                {
                    data.CurrentMaximumJobLevel = job.MaxLevelUpgradeSteps[currentLevel];
                }
                // The next cap is looked up even when the current one was out of range. A level of
                // -1 becomes 0, so it still yields a next cap from the first step.
                currentLevel++;
                if (currentLevel >= 0 &&
                    currentLevel < job.MaxLevelUpgradeSteps.Length)
                {
                    data.NextMaximumJobLevel = job.MaxLevelUpgradeSteps[currentLevel];
                }
            }
        }

        // Without a current job, the experience fields keep their zero defaults. JobExperience is
        // indexed directly by the current job, with no lookup check.
        if (citizen.Model.CurrentJob != null)
        {
            data.ExperienceRequiredToLevelUp = citizen.Model.ExperienceRequiredToLevelUpForCurrentJob(citizen.Model.GetCurrentJobLevel());
            data.Level = citizen.Model.JobExperience[citizen.Model.CurrentJob].Level;
            data.CurrentExperience = citizen.Model.JobExperience[citizen.Model.CurrentJob].Experience;
        }

        return data;
    }
}
