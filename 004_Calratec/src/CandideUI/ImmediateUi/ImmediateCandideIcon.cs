using Calratec.CandideUI.Components;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ImmediateUi;

/// <summary>
/// An icon drawn straight through a render context, sized like a CandideIcon with the same flags.
/// </summary>
public static class ImmediateCandideIcon
{
    /// <summary>
    /// Size in desktop pixels of an icon with these flags.
    /// </summary>
    public static Vector2 Measure(IconFlag flags)
    {
        return CandideIcon.GetIconSizeForFlags(flags) * CandideUiSystem.Scale;
    }

    /// <summary>
    /// With DrawCentered the sprite is centred in the flags' icon size, as CandideIcon does.
    /// </summary>
    public static void Draw(UiRenderContext context, IconData iconData, IconFlag flags, Vector2 position, Vector2 scale,
        DrawStyle drawStyle)
    {
        var icon = iconData.GetIcon(flags);
        if (drawStyle == DrawStyle.DrawCentered)
        {
            position += (CandideIcon.GetIconSizeForFlags(flags) -
                         new Vector2(icon.SpriteSheet.SpriteWidth, icon.SpriteSheet.SpriteHeight)) / 2 * CandideUiSystem.Scale;
        }
        context.DrawIcon(icon, position, scale);
    }
}
