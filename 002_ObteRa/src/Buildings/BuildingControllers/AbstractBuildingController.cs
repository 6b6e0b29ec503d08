using ObteRa.SimulationModels;

namespace ObteRa.Buildings.BuildingControllers;

/// <summary>
/// What a kind of building does of its own in the simulation, for one building.
/// </summary>
public abstract class AbstractBuildingController(BuildingSimulationModel building)
{
    public readonly BuildingSimulationModel Building = building;
}

/// <summary>
/// The controller of a kind of building that does nothing of its own.
/// </summary>
public class EmptyBuildingController(BuildingSimulationModel building) : AbstractBuildingController(building);
