using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models.Buildings;
using Shared.Data.Decorations;
using Shared.Models.Stats;

namespace ObteRa.SimulationModels;

/// <summary>
/// A building in the server's game state; InstanceModel is what the clients receive. The
/// decorations in whose reach it stands, and the stats they give the citizens of its slots, are
/// worked out again when a game is loaded.
/// </summary>
public class BuildingSimulationModel
{
    public BuildingInstanceModel InstanceModel = new();
    [Unmanaged] public Dictionary<Guid, DecorationData> Decorations = new();
    [Unmanaged] public CitizenStats CitizenStats = new() { Stats = new() };
}
