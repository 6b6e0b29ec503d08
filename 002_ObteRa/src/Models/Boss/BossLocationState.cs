namespace ObteRa.Models.Boss;

public enum BossLocationState
{
    /// <summary>
    /// Values follow a boss location's course, from undiscovered to defeated.
    /// </summary>
    Undiscovered,
    Discovered,
    CurrentlyFighting,
    Despawned,
    Defeated,

    // The same states under the names that the client's map, boss fights and boss reset use.
    Hidden = Undiscovered, Available = Discovered, ActiveBoss = CurrentlyFighting, Resetting = Despawned, AlreadyBeaten = Defeated, Cleansing = Defeated,
}
