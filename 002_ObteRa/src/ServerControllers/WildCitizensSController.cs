using ObteRa.Models.Citizen;

namespace ObteRa.ServerControllers;

/// <summary>
/// Keeps the citizens met in the wild in the game state.
/// </summary>
public static class WildCitizensSController
{
    public static void AddWildCitizen(Guid wildCitizenId, WildCitizenInstanceModel wildCitizen)
    {
        ServerGameState.WildCitizens[wildCitizenId] = wildCitizen;
    }

    public static void RemoveWildCitizen(Guid wildCitizenId)
    {
        ServerGameState.WildCitizens.Remove(wildCitizenId);
    }

    /// <summary>
    /// Once the worlds' entities are in place, forgets the wild citizens whose entity is gone.
    /// </summary>
    public static void OnWorldEntitiesLoaded()
    {
        foreach (var (id, wildCitizen) in ServerGameState.WildCitizens.ToArray())
        {
            if (!ServerGameState.Entities.ContainsKey(wildCitizen.EntityId))
            {
                ServerGameState.WildCitizens.Remove(id);
            }
        }
    }
}
