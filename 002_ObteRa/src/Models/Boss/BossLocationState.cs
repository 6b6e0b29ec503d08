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
}
