/*
 * Pairs a script id with an action that receives the current player and one optional guid
 * argument.
 */
using ObteRa.ServerServices;

namespace ObteRa.Data.DataModels;

public class ServerScriptDataArgs
{
    public required ServerJoinedPlayerModel CurrentPlayer;
    /// <summary>
    /// Required yet nullable, so callers must set it explicitly, even when passing null.
    /// </summary>
    public required Guid? GuidArg1;
}

public class ServerScriptData
{
    public required string Id;
    public required Action<ServerScriptDataArgs> Action;
}
