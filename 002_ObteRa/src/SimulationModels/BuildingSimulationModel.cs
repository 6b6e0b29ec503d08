using DorleZa.Shared.Serialization.Attributes;
using System.Diagnostics.CodeAnalysis;
using ObteRa.Models.Buildings;
using ObteRa.PathFinding;
using ObteRa.ServerControllers;
using ObteRa.World;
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

    /// <summary>
    /// The path nodes of the building's map outside, by which its citizens find their way.
    /// </summary>
    public bool TryGetExteriorPathNodeHandler([MaybeNullWhen(false)] out PathNodeHandler pathNodeHandler)
    {
        return WorldSController.TryGetPathNodeHandler(ServerWorldDataManager.GetWorldDataOrNull(InstanceModel.ExteriorMapName), out pathNodeHandler);
    }

    /// <summary>
    /// The path nodes of the building's interior map, when it has an interior.
    /// </summary>
    public bool TryGetInteriorPathNodeHandler([MaybeNullWhen(false)] out PathNodeHandler pathNodeHandler)
    {
        pathNodeHandler = null;
        return InstanceModel.InteriorWorldId is { } interiorId && ServerGameState.Worlds.TryGetValue(interiorId, out var interior)
            && WorldSController.TryGetPathNodeHandler(ServerWorldDataManager.GetWorldDataOrNull(interior.MapName), out pathNodeHandler);
    }
}
