/*
 * Checks the job window's display data for a citizen built from a server response whose home is
 * registered in GameState.Buildings. FromCitizen reads the worker's level and experience for its
 * current job. It reads the level caps from the upgrade level of the home's construction. The test
 * then moves the home to the top upgrade and reads the data again, and the home is removed in
 * finally.
 */
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.GameModels;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using Shared.Data;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
public class CitizenDisplayDataTests
{
    [Fact]
    public void TheJobWindowShowsTheWorkersLevelExperienceAndTheLevelCapsOfItsHomesUpgrade()
    {
        // Takes the first construction whose upgrade level is 1 as the once-upgraded home.
        var upgradedOnce = ConstructionDataBase.DataMap.Values.First(construction => construction.UpgradeLevel == 1);
        var home = new BuildingInstanceModel { Id = Guid.NewGuid(), ConstructionId = upgradedOnce.Id };
        // Registering the home lets the citizen's HomeBuildingId resolve to it.
        GameState.Buildings[home.Id] = new Building(home, []);
        // Experience is kept per job id, and only the entry for CurrentJob is read here.
        var citizen = new Citizen(new GetCitizenResponse
        {
            Stats = [], CitizenBaseId = "citizen", Auras = [], CharacterPersonality = "", CharacterBackground = "",
            Loyalty = 0, LoyaltyLevel = 0, PersonalQuestStatus = default, ActiveRequestState = default,
            Appearance = new(), HomeBuildingId = home.Id, CurrentJob = "job:blacksmith",
            JobExperience = new() { ["job:blacksmith"] = new JobProgress { Level = 5, Experience = 40 } },
        });
        try
        {
            var data = CitizenDisplayData.FromCitizen(citizen);

            Assert.Equal((5, 40f), (data.Level, data.CurrentExperience));
            Assert.Equal(161f, data.ExperienceRequiredToLevelUp);
            // The blacksmith's caps are 4, 7 and 10: a home upgraded once allows 7, the next upgrade 10.
            Assert.Equal((7, 10), (data.CurrentMaximumJobLevel, data.NextMaximumJobLevel));

            // A home with no upgrade left names no next cap.
            home.ConstructionId = ConstructionDataBase.DataMap.Values.First(construction => construction.UpgradeLevel == 2).Id;
            // FromCitizen is called again so it reads the changed home.
            var atTheTop = CitizenDisplayData.FromCitizen(citizen);
            Assert.Equal((10, null), (atTheTop.CurrentMaximumJobLevel, atTheTop.NextMaximumJobLevel));
        }
        finally
        {
            GameState.Buildings.Remove(home.Id);
        }
    }
}
