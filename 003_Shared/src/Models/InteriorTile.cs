namespace Shared.Models;

/// <summary>
/// Stored as a byte; Unset is 0 and is the default value.
/// </summary>
public enum InteriorTile : byte
{
    Unset,
    Floor,
    Wall,
    Plantable,
    // The same values under the names that the client uses.
    NotInterior = Unset,
    Dirt = Plantable,
    // A hole in the floor, which a hole cover construction needs.
    Hole = 4
}
