using System;
using Calratec.CandideUI.Components;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ImmediateUi;

/// <summary>
/// An icon followed by a line of text, drawn straight through a render context at its transform's
/// origin. The icon takes the box of a CandideIcon with the same size flags; the icon and the text
/// are each centred vertically within the taller of the two. Sizes are in desktop pixels.
/// </summary>
public static class ImmediateCandideIconLabel
{
    private static int IconTextMargin => 2 * CandideUiSystem.Scale;

    private static Vector2 IconBoxSize(IconFlag flags) => CandideIcon.GetIconSizeForFlags(flags) * CandideUiSystem.Scale;

    public static Vector2 Measure(IconFlag flags, SpriteFontBase font, string text)
    {
        var iconSize = IconBoxSize(flags);
        var textSize = ImmediateCandideTextLabel.Measure(font, text);
        return new Vector2(iconSize.X + IconTextMargin + textSize.X, MathF.Max(iconSize.Y, textSize.Y));
    }

    /// <summary>
    /// The icon is drawn at iconScale (times the interface scale), centred in its box; with
    /// MirrorX it is flipped horizontally.
    /// </summary>
    public static void Draw(UiRenderContext context, IconData iconData, IconFlag flags, SpriteFontBase font, string text,
        Color color, Vector2 iconScale)
    {
        var boxSize = IconBoxSize(flags);
        var textSize = ImmediateCandideTextLabel.Measure(font, text);
        var height = MathF.Max(boxSize.Y, textSize.Y);

        var icon = iconData.GetIcon(flags & (IconFlag.Medium | IconFlag.Large | IconFlag.Huge));
        var spriteSize = new Vector2(icon.SpriteSheet.SpriteWidth, icon.SpriteSheet.SpriteHeight) * iconScale *
                         CandideUiSystem.Scale;
        var iconPosition = new Vector2((boxSize.X - spriteSize.X) / 2, (height - spriteSize.Y) / 2);
        if (flags.HasFlag(IconFlag.MirrorX))
        {
            iconPosition.X += spriteSize.X;
            iconScale.X = -iconScale.X;
        }
        context.DrawIcon(icon, iconPosition, iconScale);

        ImmediateCandideTextLabel.Draw(context, font, text,
            new Vector2(boxSize.X + IconTextMargin, (height - textSize.Y) / 2), color);
    }
}
