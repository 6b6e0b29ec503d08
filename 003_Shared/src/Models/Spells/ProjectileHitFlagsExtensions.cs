using System.Runtime.CompilerServices;

namespace Shared.Models.Spells;

public static class ProjectileHitFlagsExtensions
{
    /// <summary>
    /// Determines if the current <see cref="ProjectileHitFlags"/> instance has
    /// the specified flag set.
    /// </summary>
    /// <param name="mask">An instance of <see cref="ProjectileHitFlags"/></param>
    /// <param name="flag">
    /// A flag of type <see cref="ProjectileHitFlags"/> to check against
    /// the current instance.
    /// </param>
    /// <returns>
    /// True if the specified flag is set in the current instance; otherwise, false.
    /// </returns>
    /// <remarks>
    /// This method is optimized for performance using <c>MethodImpl</c> attributes.
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasFlags(this ProjectileHitFlags mask, ProjectileHitFlags flag)
    {
        // Returns true only when all bits in flag are set; an empty flag always returns true.
        return (mask & flag) == flag;
    }
    
    /// <summary>
    /// Sets one or more <see cref="ProjectileHitFlags"/> on the specified instance of <see cref="ProjectileHitFlags"/>.
    /// </summary>
    /// <param name="mask">
    /// The <see cref="ProjectileHitFlags"/> instance to be modified.
    /// </param>
    /// <param name="flags">
    /// A combination of <see cref="ProjectileHitFlags"/> values that specifies
    /// which flags to set on the instance.
    /// </param>
    /// <remarks>
    /// This method modifies the <paramref name="mask"/> value in place by setting 
    /// the flags specified in the <paramref name="flags"/> parameter. The operation 
    /// is optimized for performance using <see cref="MethodImplOptions.AggressiveInlining"/> 
    /// and <see cref="MethodImplOptions.AggressiveOptimization"/> attributes.
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void SetFlag(this ref ProjectileHitFlags mask, ProjectileHitFlags flags)
    {
        // Takes mask by ref, so it must be called on a variable; on a copy the change is lost.
        mask |= flags;
    }

    /// <summary>
    /// Removes the specified flag from the current set of <see cref="ProjectileHitFlags"/>.
    /// </summary>
    /// <param name="mask">Original ProjectileHitFlag enum</param>
    /// <param name="flags">The flag to remove.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void RemoveFlag(this ref ProjectileHitFlags mask, ProjectileHitFlags flags)
    {
        // Clears only the given bits and leaves all others unchanged.
        mask &= ~flags;
    }
    
    /// <summary>
    /// Toggles the specified flag on the current set of <see cref="ProjectileHitFlags"/>.
    /// </summary>
    /// <param name="mask">Original ProjectileHitFlag enum</param>
    /// <param name="flags">The flag to toggle.</param>
    /// <remarks>
    /// This method modifies the <paramref name="mask"/> in place by performing a bitwise
    /// XOR operation with the <paramref name="flags"/>. If the flag was previously set,
    /// it will be unset, and if it was unset, it will be set.
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void ToggleFlag(this ref ProjectileHitFlags mask, ProjectileHitFlags flags)
    {
        // Each bit in flags is flipped independently of the others.
        mask ^= flags;
    }
}
