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
        
        // Specific flag combos to access in code
        MediumOutline = Huge | WhiteOutline
    }
}
