namespace Shared.Entity.Components;

/// <summary>
/// Extension helpers shared by FactionMask and EntityFlags; each operation has one overload per
/// enum type so the two masks never mix.
/// </summary>
public static class FactionMaskNewExtension
{
    /// <summary>
    /// 检查掩码是否包含指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flag">要检查的标志</param>
    /// <returns>是否包含指定标志</returns>
    public static bool HasFlags(this FactionMask mask, FactionMask flag)
    {
        // Requires every bit of flag to be set; an empty flag always returns true.
        return (mask & flag) == flag;
    }
    
    /// <summary>
    /// 检查掩码是否包含指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flag">要检查的标志</param>
    /// <returns>是否包含指定标志</returns>
    public static bool HasFlags(this EntityFlags mask, EntityFlags flag)
    {
        return (mask & flag) == flag;
    }

    /// <summary>
    /// 检查掩码是否包含任一指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flag">要检查的标志</param>
    /// <returns>是否包含任一指定标志</returns>
    public static bool HasAnyFlags(this FactionMask mask, FactionMask flag)
    {
        // True when at least one bit overlaps; an empty flag always returns false.
        return (mask & flag) != 0;
    }
    
    /// <summary>
    /// 检查掩码是否包含任一指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flag">要检查的标志</param>
    /// <returns>是否包含任一指定标志</returns>
    public static bool HasAnyFlags(this EntityFlags mask, EntityFlags flag)
    {
        return (mask & flag) != 0;
    }
    
    /// <summary>
    /// 为掩码添加指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要添加的标志</param>
    public static void SetFlag(this ref FactionMask mask, FactionMask flags)
    {
        // Takes the mask by ref so the caller's variable is changed, not a copy.
        mask |= flags;
    }
    
    /// <summary>
    /// 为掩码添加指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要添加的标志</param>
    public static void SetFlag(this ref EntityFlags mask, EntityFlags flags)
    {
        mask |= flags;
    }

    /// <summary>
    /// 移除掩码中指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要移除的标志</param>
    public static void RemoveFlag(this ref FactionMask mask, FactionMask flags)
    {
        // Clears only the given bits and leaves all others untouched.
        mask &= ~flags;
    }
    
    /// <summary>
    /// 移除掩码中指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要移除的标志</param>
    public static void RemoveFlag(this ref EntityFlags mask, EntityFlags flags)
    {
        mask &= ~flags;
    }
    
    /// <summary>
    /// 切换掩码中指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要切换的标志</param>
    public static void ToggleFlag(this ref FactionMask mask, FactionMask flags)
    {
        // Flips each given bit, so calling twice with the same flags restores the mask.
        mask ^= flags;
    }
    
    /// <summary>
    /// 切换掩码中指定的标志
    /// </summary>
    /// <param name="mask">掩码</param>
    /// <param name="flags">要切换的标志</param>
    public static void ToggleFlag(this ref EntityFlags mask, EntityFlags flags)
    {
        mask ^= flags;
    }
}
