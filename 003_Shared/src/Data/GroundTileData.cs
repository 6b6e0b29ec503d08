/*
 * Describes per-type properties of ground and structure tiles and adds in-place bit operations on
 * ground tile flag masks.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using static Shared.Models.WorldTile;

namespace Shared.Data;

public class GroundTileData
{
    public required GroundType Tile;
    public Color Color;
    public string? FootstepSound;
    public FootstepVfxData? FootstepVfx;
    public float AccelerationBoost;

    public string? ApplyAuraId;
    public GroundTileFlags Flags;
    public bool PlaceholderData;
    
    public GroundType? VariableGroundTile;
    public GroundType? VariableRoadTile;
}

public class StructureTileData
{
    public required StructureType Tile;
    public sbyte Height;
    public StructureTileFlags Flags;
    public Color Color;
    public float PitEdgeSize;
    public bool PlaceholderData;
    public bool NotWalkableNextToCliffs;
}

public static class GroundTileFlagsExtension
{
    /// <summary>
    /// True only when every bit of flag is set: mask 0b0110 with flag 0b0010 is true, with 0b1010
    /// false; a zero flag is always true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasFlags(this GroundTileFlags mask, GroundTileFlags flag) => (mask & flag) == flag;
    
    /// <summary>
    /// True when at least one bit overlaps, so 0b0110 with 0b1010 is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasAnyFlags(this GroundTileFlags mask, GroundTileFlags flag) => (mask & flag) != 0;
    
    /// <summary>
    /// These take the mask by ref and change the caller's variable, so they must be called on a
    /// variable, not a property.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void SetFlag(this ref GroundTileFlags mask, GroundTileFlags flags) => mask |= flags;

    /// <summary>
    /// Clears each bit set in flags: mask 0b0111 with flags 0b0010 gives 0b0101.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void RemoveFlag(this ref GroundTileFlags mask, GroundTileFlags flags) => mask &= (GroundTileFlags)((sbyte)mask & ~(sbyte)flags);
    
    /// <summary>
    /// Flips each bit in flags, setting cleared ones and clearing set ones.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void ToggleFlag(this ref GroundTileFlags mask, GroundTileFlags flags) => mask ^= flags;
}
