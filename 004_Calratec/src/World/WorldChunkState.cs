namespace Calratec.World;

/// <summary>
/// Where a chunk is in its loading: a chunk that is not loaded is asked of the server once it is
/// visible (Loading), or asked again after a reload (Reloading); the ground of a Spawning or
/// Loaded chunk is drawn. The values are compared as bytes.
/// </summary>
public enum WorldChunkState : byte
{
    None,
    Loading,
    Spawning,
    Loaded,
    Reloading,

    /// <summary>
    /// Unloaded, or never loaded: the same as None, so the chunk is asked for again when seen.
    /// </summary>
    NotLoaded = None,
}
