/*
 * Wraps the window's content in an internal panel whose first child is a top-right exit button, so
 * the button stays when the content changes. SetChild and RemoveChild manage the content at index
 * 1 of that panel and track it with a flag. The UI close press can be set to close the window
 * directly.
 */
using DorleZa.Shared;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;

namespace Calratec.CalratecUI.Containers;

public class CalratecExtendedWindow : CandideWindow
{
    public bool CloseOnUiClosedPress;
    public readonly CandidePanel InternalPanel = new();

    public readonly CandideUI.Windows.WindowExitButton ExitButton = new()
    {
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Top,
    };

    public CalratecExtendedWindow(WindowGraphics graphics = WindowGraphics.Standard) : base(graphics)
    {
        Padding = CandideThickness.Zero;

        ExitButton.OnClickAction = Close;
        InternalPanel.AddChild(ExitButton);

        base.SetChild(InternalPanel);
    }

    private bool _childIsSet = false;

    public override void SetChild(CandideUiElement child)
    {
        if (_childIsSet)
        {
            // Index 1 holds the current content because the exit button was added first, at index
            // 0.
            InternalPanel.RemoveChildAt(1);
        }

        InternalPanel.AddChild(child, true);
        _childIsSet = true;
    }

    public override void RemoveChild()
    {
        if (_childIsSet)
        {
            InternalPanel.RemoveChildAt(1);
        }

        _childIsSet = false;
    }

    public override bool OnUiClosePressed()
    {
        if (CloseOnUiClosedPress)
        {
            Close();
            return true;
        }
        else
        {
            return base.OnUiClosePressed();
        }
    }
}
