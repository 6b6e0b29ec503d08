namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's towns.
/// </summary>
public static class TownsServerController
{
    /// <summary>
    /// Once a game is loaded, each town holds the buildings that name it, and the citizens it was
    /// saved with that are still there and those of their slots.
    /// </summary>
    public static void OnWorldGameStateLoaded()
    {
        foreach (var town in ServerGameState.Towns.Values)
        {
            town.Model.BuildingIds.Clear();
            town.Model.CitizenIds.RemoveWhere(citizenId => !ServerGameState.Citizens.ContainsKey(citizenId));
        }

        foreach (var building in ServerGameState.Buildings.Values)
        {
            if (building.InstanceModel.TownId is not { } townId || !ServerGameState.TryGetTown(townId, out var town))
            {
                continue;
            }

            town.Model.BuildingIds.Add(building.InstanceModel.Id);
            foreach (Guid slotId in building.InstanceModel.CitizenSlots)
            {
                if (ServerGameState.CitizenSlots.TryGetValue(slotId, out var slot) && slot.Model.CitizenId is { } citizenId)
                {
                    town.Model.CitizenIds.Add(citizenId);
                }
            }
        }
    }
}
