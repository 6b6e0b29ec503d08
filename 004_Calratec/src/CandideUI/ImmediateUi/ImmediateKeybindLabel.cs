/*
 * Draws and measures a label made of the sprite for the key bound to an action, followed by text.
 * Both methods resolve the key through KeybindMap and PlayerInputDisplayHelper, take the icon size
 * from its first frame times iconScale, and place the text after a gap of 2 pixels per scale step.
 * Measure returns that combined width and the taller of the two heights, which callers use to
 * position Draw.
 */
using System;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Helpers;
using Calratec.UserSettings;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI.ImmediateUi;

public static class ImmediateKeybindLabel
{
    private static int IconTextMargin => 2 * CandideUiSystem.Scale;
    public static void Draw(SpriteBatch batch, SpriteFontBase font, PlayerKeyAction action, string text, Vector2 origin,
        float iconScale = 1)
    {
        var textMargin = IconTextMargin;

        var iconData = PlayerInputDisplayHelper
                .GetSpriteDisplayData(GameUserSettings.ControlsUserSettings.KeybindMap[action]);

            var offset = new Vector2(0);
            var iconSize = iconData.Frames.Item1.Size.ToVector2() * iconScale;
            var textSize = ImmediateCandideTextLabel.Measure(font, text);
            var maxHeight = MathF.Max(iconSize.Y, textSize.Y);
            // Centers the shorter part vertically by pushing it down by half the height
            // difference; a 16-high icon next to 24-high text moves down 4.
            if (iconSize.Y < maxHeight)
            {
                var delta = maxHeight - iconSize.Y;
                var topMargin = delta / 2;
                offset.Y = topMargin;
            }
            else
            {
                offset.Y = 0;
            }
            
            // The sprite alternates between frames each half second, showing the second frame
            // during the first half of every second.
            var useAlt = Globals.GameTime.TotalGameTime.TotalSeconds % 1 < 0.5f;
            batch.Draw(iconData.Texture,
                origin + offset,
                useAlt ? iconData.Frames.Item2 : iconData.Frames.Item1,
                Color.White,
                0,
                Vector2.Zero,
                iconScale,
                SpriteEffects.None,
                0);
            offset.X = iconSize.X + textMargin;
            if (textSize.Y < maxHeight)
            {
                var delta = maxHeight - textSize.Y;
                var topMargin = delta / 2;
                offset.Y = topMargin;
            }
            else
            {
                offset.Y = 0;
            }
            // The shadow is drawn once per scale step, each copy offset diagonally by 1 to Scale
            // pixels, and the white text goes on top of it.
            for (int i = 0; i < CandideUiSystem.Scale; i++)
            {
                batch.DrawString(font, text,
                    origin + offset + new Vector2(i + 1),
                    CandideTextLabel.DefaultShadowColor);
            }
            batch.DrawString(font, text,
                origin + offset,
                Color.White);
    }

    public static Vector2 Measure(SpriteFontBase font, PlayerKeyAction action, string text, float iconScale = 1)
    {
        var margin = IconTextMargin;
        var iconData = PlayerInputDisplayHelper
            .GetSpriteDisplayData(GameUserSettings.ControlsUserSettings.KeybindMap[action]);

        Vector2 iconSize = iconData.Frames.Item1.Size.ToVector2() * iconScale;
        Vector2 textSize = ImmediateCandideTextLabel.Measure(font, text);
        return  new Vector2(margin + iconSize.X + textSize.X, Math.Max(iconSize.Y, textSize.Y));
    }
}
