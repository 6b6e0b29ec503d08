/*
 * Adds an exit button to the custom-background window, pinned to the top-right corner of its
 * panel; clicking the button closes the window.
 */
using Calratec.CandideUI.Windows;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Containers;

public class CalratecExtendedCustomGraphicsWindow : CandideCustomGraphicsWindow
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
