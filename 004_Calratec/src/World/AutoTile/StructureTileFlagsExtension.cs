namespace Shared.Data;

public static class StructureTileFlagsExtension
{
    /// <summary>
    /// True only when every bit in flag is set.
    /// </summary>
    public static bool HasFlags(this StructureTileFlags mask, StructureTileFlags flag) => (mask & flag) == flag;

    /// <summary>
    /// True when at least one bit in flag is set.
    /// </summary>
    public static bool HasAnyFlags(this StructureTileFlags mask, StructureTileFlags flag) => (mask & flag) != 0;
}
