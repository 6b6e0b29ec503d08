using ObteRa.Models.Worlds;

namespace ObteRa;

/// <summary>
/// What the server is doing at the moment, for the code it calls: the world whose entities it
/// updates, and whether it is still starting up (loading the game before its loop runs).
/// </summary>
public static class ServerTempState
{
    public static bool ServerIsStartingUp = true;
    public static Guid CurrentlyUpdatingWorldId;
    public static WorldModel CurrentlyUpdatingWorldModel = null!;
}
