namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's town citizens.
/// </summary>
public static class CitizensSController
{
    /// <summary>
    /// Once the worlds' entities are in place, each citizen's stats are set up again from the base
    /// values it was saved with.
    /// </summary>
    public static void OnWorldEntitiesLoaded()
    {
        foreach (var citizen in ServerGameState.Citizens.Values)
        {
            citizen.CitizenStats.OnLoad();
        }
    }
}
