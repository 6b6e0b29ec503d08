using ObteRa.Models.Worlds;
using ObteRa.SimulationModels;

namespace ObteRa;

/// <summary>
/// What the server is doing at the moment, for the code it calls: the world whose entities it
/// updates (and the building it belongs to), and whether it is still starting up (loading the
/// game before its loop runs).
/// </summary>
public static class ServerTempState
{
    public static bool ServerIsStartingUp = true;
    public static Guid CurrentlyUpdatingWorldId;
    public static WorldModel CurrentlyUpdatingWorldModel = null!;
    /// <summary>
    /// The building whose world is being updated, when it is one.
    /// </summary>
    public static BuildingSimulationModel? CurrentlyUpdatingBuilding;
}
