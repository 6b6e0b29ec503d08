namespace ObteRa.SyncStrategies;

/// <summary>
/// To whom a change is sent: everyone, no one, or everyone but one joined player or peer.
/// </summary>
public readonly record struct SyncStrategy(SyncStrategyType Type, int SkippedPlayerId = 0, int SkippedPeerId = 0)
{
    public static readonly SyncStrategy SendToAll = Everyone();

    public static SyncStrategy Everyone() => new(SyncStrategyType.Everyone);

    public static SyncStrategy NoSync() => new(SyncStrategyType.NoSynching);

    public static SyncStrategy SkipPlayer(int joinedPlayerId) => new(SyncStrategyType.SkipJoinedPlayerId, SkippedPlayerId: joinedPlayerId);

    public static SyncStrategy SkipPeer(int peerId) => new(SyncStrategyType.SkipNetPeerId, SkippedPeerId: peerId);

    /// <summary>
    /// Leaves out the player whose message is being handled, who already shows the change.
    /// </summary>
    public static SyncStrategy SkipCurrentPlayer() => SkipPlayer(ServerGlobals.CurrentPlayer.Id);

    public static SyncStrategy SkipCurrentPeer() => SkipPeer(ServerGlobals.CurrentPlayer.Peer.Id);

    /// <summary>
    /// Whether a player, by joined id and peer id, is to receive what is sent this way.
    /// </summary>
    public bool Includes(int joinedPlayerId, int peerId) => Type switch
    {
        SyncStrategyType.NoSynching => false,
        SyncStrategyType.SkipJoinedPlayerId => joinedPlayerId != SkippedPlayerId,
        SyncStrategyType.SkipNetPeerId => peerId != SkippedPeerId,
        _ => true,
    };
}
