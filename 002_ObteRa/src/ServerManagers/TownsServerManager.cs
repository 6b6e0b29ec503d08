using ObteRa.Models.Town;

namespace ObteRa.ServerManagers;

public static class TownsServerManager
{
    /// <summary>
    /// The town's material storages; buildings missing from the game state are left out.
    /// </summary>
    public static HashSet<Guid> GetAllMaterialStoragesForTown(TownModel town)
    {
        var result = new HashSet<Guid>();
        foreach (Guid buildingId in town.BuildingIds)
        {
            if (ServerGameState.Buildings.TryGetValue(buildingId, out var building) && building.InstanceModel.BuildingTypeId == "material_storage")
            {
                result.Add(buildingId);
            }
        }

        return result;
    }
}
