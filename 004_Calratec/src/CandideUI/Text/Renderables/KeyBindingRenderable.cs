using Calratec.CandideUI.Helpers;
using Calratec.Input;
using FontStashSharp.RichText;

namespace Calratec.CandideUI.Text.Renderables;

/// <summary>
/// A key binding's button sprite inline in rich text, at the interface scale; it alternates
/// between its two frames every half second, as the keybind labels do.
/// </summary>
public class KeyBindingRenderable : IRenderable
{
    private readonly SuperKeybind _keybind;

    public KeyBindingRenderable(SuperKeybind keybind)
    {
        _keybind = keybind;
    }

    public Point Size => PlayerInputDisplayHelper.GetSpriteDisplayData(_keybind).Frames.activeFrame.Size * new Point(CandideUiSystem.Scale);

    public void Draw(FSRenderContext context, Vector2 position, Color color)
    {
        var data = PlayerInputDisplayHelper.GetSpriteDisplayData(_keybind);
        var useAlt = Globals.GameTime.TotalGameTime.TotalSeconds % 1 < 0.5f;
        context.DrawImage(data.Texture, useAlt ? data.Frames.inactiveFrame : data.Frames.activeFrame, position,
            new Vector2(CandideUiSystem.Scale), color);
    }
}
