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

        // States and variants the client's icon data is keyed by. The interface sets Hovered and
        // Pressed on an icon under the pointer; the three-frame button strips key their hovered
        // frame by Hidden and their pressed (or greyed) frame by Dim.
        Pressed = 1 << 21,
        Hidden = Hovered,
        Dim = Pressed,
        Tinted = Hovered,
        LightDiffuse = Hovered,
        Button = Pressed,
        Disabled = Dim,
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
        MirrorX = 1 << 20,

        // Sizes by other names, as the interface's sizeFlags parameters take them: the name's size
        // where it gives one (18, 24, 32 or 96 pixels), HudC the 32 that NewFavoursUserControl lays
        // its favour grid's lines out for, else the default 18.
        Defaults = Small,
        MediumIcon = Medium,
        Size24AndLower = Medium,
        Size32 = Large,
        L = Large,
        HudC = Large,
        XSmall = Small,
        VerySmall = Small,
        Tiny = Small,
        Size8 = Small,
        Size16 = Small,
        Box16 = Small,
        Type16 = Small,
        Background = Small,
        Border = Small,
        KeepAspect = Small,
        ConstantHeight = Small,
        UnequalSize = Small,
        DoubleHeight = Small,
        IsHoverable = Small,
        Shadow = Small,
        NoBackground = Small,
        NoIcon = Small,
        Black = Small,
        HudA = Small,
        Ui = Small,
        UI = Small,
        Item = Small,
        Icon = Small,
        Icon_Quest = Small,
        GodPortrait = Small,
        IconRightOfText = Small,
        Units = Small,
        Resources = Small,
        Display = Small,
        Both = Small,
        Left = Small,
        Right = Small,
        New = Small,
        HotKeyCircle = Small,
        EA1 = Small,
        Tile = Small,
        Cover = Small,
        SheetIcon = Small,
        MainSheetIcon = Small,
        MaterialIcon2 = Small,
        Animated = Small,
        ButtonPressed = Small
    }
}
