/*
 * Maps IconFlag combinations to icon variants, where an Icon pairs a SpriteSheet with a frame
 * index to draw centered. Each lookup tries the exact flag combination first. GetIcon then falls
 * back to a shared placeholder table keyed by a size derived from the low two bits of the flags.
 * GetIconOrDefault first tries that size among the icon's own variants before using the
 * placeholders, and GetIconOrNull returns null instead of falling back. FallBackIcons is a static
 * table built by Content.SpriteSheet calls when Icon's statics are initialized, and its entries
 * leave Frame at 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

public struct IconData {
    public string Id;
    public Dictionary<IconFlag, Icon> Variations;

    /// <summary>
    /// The default here is IconFlag.Default, whereas GetIconOrDefault defaults to IconFlag.None.
    /// </summary>
    public readonly Icon GetIcon(IconFlag flags = IconFlag.Default) {
        if (Variations.TryGetValue(flags, out Icon icon)) {
            return icon;
        }
        // Keeps only the low two bits and maps 3 to 0, so the result is 0, 1 or 2 cast back to
        // IconFlag; for example, 7 & 3 = 3 and 3 % 3 = 0.
        IconFlag size = (IconFlag)(((int)flags & 3) % 3);
        // The indexer throws KeyNotFoundException if the derived size is not a key of
        // FallBackIcons.
        return Icon.FallBackIcons[size];
    }

    /// <summary>
    /// Returns a nullable Icon, so a missing variant gives null rather than a placeholder.
    /// </summary>
    public readonly Icon? GetIconOrNull(IconFlag flags) {
        if (Variations.TryGetValue(flags, out Icon icon)) {
            return icon;
        }
        return null;
    }

    public readonly Icon GetIconOrDefault(IconFlag flags = IconFlag.None) {
        if (Variations.TryGetValue(flags, out Icon icon)) {
            return icon;
        }
        IconFlag size = (IconFlag)(((int)flags & 3) % 3);
        // Second chance: the icon's own variant for the plain size, reusing the same out variable.
        if (Variations.TryGetValue(size, out icon)) {
            return icon;
        }
        // Same size key as GetIcon, with the same exception if that key is absent.
        return Icon.FallBackIcons[size];
    }
}

public struct Icon {
    public SpriteSheet SpriteSheet;
    public int Frame;

    public Icon(SpriteSheet spriteSheet, int frame) {
        SpriteSheet = spriteSheet;
        Frame = frame;
    }

    /// <summary>
    /// Passes the scale through, whereas the overload below draws white with no scale argument.
    /// </summary>
    public void DrawCentered(SpriteBatch batch, Vector2 position, Color color, float scale) {
        SpriteSheet.DrawCentered(batch, position, Frame, color, scale);
    }
    
    public void DrawCentered(SpriteBatch batch, Vector2 position) {
        SpriteSheet.DrawCentered(batch, position, Frame, Color.White);
    }

    /// <summary>
    /// Combined flags reuse the sheet of their size, and Hovered, Selected and WhiteOutline alone
    /// use the same sheet as Small; Frame is not set, so every entry draws frame 0.
    /// </summary>
    public static readonly Dictionary<IconFlag, Icon> FallBackIcons = new() {
        {
            IconFlag.Small , new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn16"),
            }
        },
        {
            IconFlag.Medium, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn24"),
            }
        },
        {
            IconFlag.Large, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn32"),
            }
        },
        {
            IconFlag.Huge, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn96"),
            }
        },
        {
            IconFlag.Hovered, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn16"),
            }
        },
        {
            IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn16"),
            }
        },
        {
            IconFlag.WhiteOutline, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn16"),
            }
        },
        {
            IconFlag.Hovered | IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn16"),
            }
        },
        {
            IconFlag.Medium | IconFlag.Hovered, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn24"),
            }
        },{
            IconFlag.Medium | IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn24"),
            }
        },{
            IconFlag.Medium | IconFlag.WhiteOutline, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn24"),
            }
        },{
            IconFlag.Medium | IconFlag.Hovered | IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn24"),
            }
        },
        {
            IconFlag.Large | IconFlag.Hovered, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn32"),
            }
        },{
             IconFlag.Large | IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn32"),
            }
         }, {
             IconFlag.Large | IconFlag.WhiteOutline, new Icon() {
                 SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn32"),
             }
         },{
            IconFlag.Huge | IconFlag.Hovered, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn96"),
            }
        },{
            IconFlag.Huge | IconFlag.Selected, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn96"),
            }
        },
        {
            IconFlag.MediumOutline, new Icon() {
                SpriteSheet = Content.SpriteSheet("media/faces/placeholder/bjorn96"),
            }
        },
    };
}
