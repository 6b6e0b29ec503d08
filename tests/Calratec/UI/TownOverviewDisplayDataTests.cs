using Calratec.CandideUI.TownOverview.DisplayData;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Buildings;
using ObteRa.Models.Town;
using Tests.Shared;

namespace Tests.Calratec.UI;

// In the shared data collection so that it does not run beside the other tests that fill GameState.
[Collection(SharedDataCollection.Name)]
public class TownOverviewDisplayDataTests
{
    [Fact]
    public void TheTownOverviewFollowsTheTownsChangesAndCountsTheSlotsOfTheBuildingsItKnows()
    {
        var house = new BuildingInstanceModel { Id = Guid.NewGuid() };
        GameState.Buildings[house.Id] = new Building(house, [new CitizenSlotModel { Id = Guid.NewGuid() }, new CitizenSlotModel { Id = Guid.NewGuid() }]);
        Guid ann = Guid.NewGuid(), bob = Guid.NewGuid();
        // The second building is not loaded on this client yet, so its slots are not counted.
        var town = new ClientTownModel(new TownModel { Id = Guid.NewGuid(), BuildingIds = [house.Id, Guid.NewGuid()], CitizenIds = [ann, bob] });
        try
        {
            var overview = new TownOverviewDisplayData(town);
            overview.Update(new GameStateTownChangedArgs(town.Model.Id, town, new()
            {
                [ann] = new CitizenTownOverviewData { Id = ann }, [bob] = new CitizenTownOverviewData { Id = bob },
            }));
            Assert.Equal((2, 2), (overview.TotalCitizens, overview.TotalCitizenSlots));

            // Bob leaves: a null entry takes him out; Ann's new data replaces her old.
            town.Model.CitizenIds.Remove(bob);
            var annNow = new CitizenTownOverviewData { Id = ann, CurrentHunger = 5 };
            overview.Update(new GameStateTownChangedArgs(town.Model.Id, town, new() { [bob] = null!, [ann] = annNow }));
            Assert.Equal([ann], overview.Citizens.Keys);
            Assert.Same(annNow, overview.Citizens[ann]);
            Assert.Equal((1, 2), (overview.TotalCitizens, overview.TotalCitizenSlots));
        }
        finally
        {
            GameState.Buildings.Remove(house.Id);
        }
    }

    /// <summary>
    /// A citizen's new home reaches the house's slot even when the client holds no town of that id
    /// (the slot stayed empty).
    /// </summary>
    [Fact]
    public void AnAssignmentChangeFillsTheSlotOfAHouseWhoseTownTheClientDoesNotHold()
    {
        var house = new BuildingInstanceModel { Id = Guid.NewGuid() };
        var slot = new CitizenSlotModel { Id = Guid.NewGuid() };
        GameState.Buildings[house.Id] = new Building(house, [slot]);
        var ann = new CitizenTownOverviewData { Id = Guid.NewGuid(), HomeBuildingId = house.Id, CitizenSlotId = slot.Id };
        try
        {
            TownsController.CitizenAssignmentsChangeForTown(new CitizenAssignmentsChangeForTownMessage { TownId = Guid.NewGuid(), CitizenUpdates = new() { [ann.Id] = ann } });
            Assert.Equal(ann.Id, GameState.Buildings[house.Id].CitizenSlots[0].CitizenId);
        }
        finally
        {
            GameState.Buildings.Remove(house.Id);
        }
    }
}
