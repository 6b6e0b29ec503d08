using Calratec.CalratecUI.Windows;

namespace Calratec.CalratecUI.Containers;

/// <summary>
/// Adds an exit button pinned to the top right that closes the window.
/// </summary>
public class CalratecExtendedCustomGraphicsWindow : CalratecCustomGraphicsWindow
{
    public readonly WindowExitButton ExitButton = new()
    {
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Top,
    };

    public CalratecExtendedCustomGraphicsWindow(CustomBackgroundArgs args) : base(args)
    {
        ExitButton.OnClickAction = Close;

        Panel.AddChild(ExitButton);
    }
}
