/*
 * Bit helpers for Component masks; the ref versions change the caller's mask in place.
 */
using System.Runtime.CompilerServices;

namespace Shared.Entity.Components;

public static class ComponentExtension
{
    /// <summary>
    /// HasFlags needs every bit of flag, while HasAnyFlag needs just one. For a mask of
    /// Aggressive|Faction, HasFlags(Aggressive|Grouped) is false and HasAnyFlag(Aggressive|Grouped)
    /// is true. A zero flag makes HasFlags true and HasAnyFlag false.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasFlags(this Component mask, Component flag) => (mask & flag) == flag;

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasAnyFlag(this Component mask, Component flag) => (mask & flag) != 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void SetFlag(this ref Component mask, Component flags) => mask |= flags;

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void RemoveFlag(this ref Component mask, Component flags) => mask &= ~flags;

    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void ToggleFlag(this ref Component mask, Component flags) => mask ^= flags;
}
