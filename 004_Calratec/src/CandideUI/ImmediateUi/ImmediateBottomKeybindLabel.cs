/*
 * Draws a keybind prompt, an icon followed by text, centered horizontally near the bottom of the
 * viewport. The icon is scaled one step above the UI scale. The label is lifted 16 pixels per UI
 * scale step off the bottom edge; at scale 2 that is 32 pixels.
 */
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI.ImmediateUi;

public static class ImmediateBottomKeybindLabel
{
    public static void Draw(SpriteBatch batch, FontStashSharp.SpriteFontBase font, PlayerKeyAction action, string text)
    {
        var textScale = CandideUiSystem.Scale + 1;
        var textSize = ImmediateKeybindLabel.Measure(font, action, text, textScale);
        var width = Globals.Game.GraphicsDevice.Viewport.Width;
        var height = Globals.Game.GraphicsDevice.Viewport.Height;
        var textPosition = new Vector2(width/2f - textSize.X/2, height - textSize.Y - CandideUiSystem.Scale * 16);
        ImmediateKeybindLabel.Draw(batch, font, action, text, textPosition, textScale);
    }
}
