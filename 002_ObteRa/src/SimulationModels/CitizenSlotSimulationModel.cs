using ObteRa.Models.Buildings;

namespace ObteRa.SimulationModels;

/// <summary>
/// A building's citizen slot in the server's game state; Model is what the clients receive.
/// </summary>
public class CitizenSlotSimulationModel
{
    public CitizenSlotModel Model = new();
}
