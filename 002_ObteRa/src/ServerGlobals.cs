using ObteRa.Models.Player;
using ObteRa.ServerServices;

namespace ObteRa;

/// <summary>
/// What the server keeps beside its game state for the session it runs: the random sources, the
/// described game and where it is saved, the host, and the player whose message is being handled.
/// </summary>
public static class ServerGlobals
{
    public static Random Random = new();
    /// <summary>
    /// A second source, so that picks made by the world tools do not shift the game's sequence.
    /// </summary>
    public static Random Random2 = new();

    public static GameDescription CurrentGameDescription = new();
    public static string SaveGamePath = "";
    public static int HostingPlayerId;

    /// <summary>
    /// The joined player whose message the server is handling; set before each handler runs.
    /// </summary>
    public static ServerJoinedPlayerModel CurrentPlayer = null!;
    /// <summary>
    /// The character of the player whose message is being handled, once it is logged in.
    /// </summary>
    public static ServerPlayerCharacter CurrentPlayerCharacter = null!;
}
