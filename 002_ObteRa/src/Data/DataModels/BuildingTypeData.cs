/*
 * Describes a building type by id and display name, plus a factory that builds the controller for
 * a simulated building.
 */
using ObteRa.Buildings.BuildingControllers;
using ObteRa.SimulationModels;
using Shared.Text;

namespace ObteRa.Data.DataModels;

public class BuildingTypeData
{
    public required string Id;
    public required StringId Name;

    /// <summary>
    /// Defaults to wrapping the building in an EmptyBuildingController when no factory is supplied.
    /// </summary>
    public Func<BuildingSimulationModel, AbstractBuildingController> CreateController = building => new EmptyBuildingController(building);
}
