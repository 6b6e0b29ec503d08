namespace Shared.Entity;

/// <summary>
/// Values 7 and 17 are skipped; Finished and Replaced both equal 22, so the two cannot be told
/// apart.
/// </summary>
public enum EntityRemoveType : byte
{
    Unknown = 0,
    Killed = 1,
    Unloaded = 2,
    IncorrectPrediction = 3,
    ConsumedResource = 4,
    None = 5,
    Looted = 6,
    FallenOutOfMap = 8,
    CorrectPrediction = 9,
    WorldRemoved = 10,
    ErrorDuringInitialization = 11,
    Stored = 12,
    Despawned = 13,
    ChangingWorld = 14,
    Disconnected = 15,
    RemoveFromSimulation = 16,
    OutOfHealth = 18,
    ResetBossFight = 19,
    Recruited = 20,
    Removed = 21,
    Finished = 22,
    Replaced = 22,
    // The same values under the names that the client uses.
    Broken = Killed,
    Death = Killed,
    Collected = Looted,
    DuplicateOnLoad = IncorrectPrediction,
    NotFound = Unknown,
    Orphaned = Removed,
    WArpedOrDeleted = Removed,
    VOID = FallenOutOfMap,
    WorldChange = ChangingWorld,
    WorldMapSwap = ChangingWorld,
    // Values that only the client tells apart.
    EntityCollision = 23,
    TerrainCollision = 24,
    // A player's own removals, which the client answers at once.
    PlayerConstructionCancel = 25,
    PlayerFullDestroy = 26,
    // More of the client's names for the same values.
    Kill = Killed,
    Died = Killed,
    Despawn = Despawned,
    Chunk = Unloaded,
    Culled = Unloaded,
    OffScreen = Unloaded,
    WentOffline = Disconnected,
    Invisible = Removed,
    Furniture = Removed,
    FullGameStateSync = Removed,
    // The server's names: a map's own entities cleared when it is swapped, a decoration taken away.
    NotPlayerPlaced = Removed,
    RemoveFromState = Removed
}
