using ObteRa.Models.Town;

namespace ObteRa.SimulationModels;

/// <summary>
/// A town in the server's game state; Model is what the clients receive.
/// </summary>
public class TownSimulationModel
{
    public TownModel Model = new();
}
