/*
 * Pairs a translated text with the sprite for a keybind: the text comes first with 6 units of
 * spacing on its right, and both are centred vertically. The sprite hides itself when no binding
 * is set.
 */
using Calratec.CalratecUI.Containers;
using Calratec.Input;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class KeybindLabelDisplay : CalratecHorizontalStackPanel
{
    public KeybindLabelDisplay(SuperKeybind keybind, StringId text)
    {
        AddChild(new TranslationCenteredTextLayout()
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0,0,6,0),
            StringId = text,
        });
        AddChild(new CandideKeybindDisplay(keybind)
        {
            VerticalAlignment = VerticalAlignment.Center,
        });
    }
}
