using System;

namespace DorleZa.Shared.Graphics
{
    [Flags]
    public enum IconFlag
    {
        /// <summary>
        /// Small is zero and means no size bit is set, so HasFlag(Small) is always true.
        /// </summary>
        Small = 0,
        Medium = 1 << 0,
        Large = 1 << 1,
        Huge = 1 << 2,

        Hovered = 1 << 3,
        Selected = 1 << 4,
        
        WhiteOutline = 1 << 5,

        // No size or state bit: the plain icon.
        None = 0,
        Default = 0,

        // States and variants the client's icon data is keyed by.
        Hidden = 1 << 6,
        Dim = 1 << 7,
        Locked = 1 << 8,
        Quarter = 1 << 9,
        Raw = 1 << 10,
        Yellow = 1 << 11,
        White = 1 << 12,
        Outline = 1 << 13,
        OutlineSelected = 1 << 14,
        LargeSelected = 1 << 15,
        Effect = 1 << 16,

        // How a label draws its icon.
        Stretch = 1 << 17,
        LockAspectRatio = 1 << 18,
        
        // Specific flag combos to access in code
        MediumOutline = Huge | WhiteOutline,
        // Flags that only the client's icon labels read.
        Alone = 1 << 19,
        MirrorX = 1 << 20
    }
}
