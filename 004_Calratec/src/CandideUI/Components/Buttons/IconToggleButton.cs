/*
 * Toggle button showing one icon inside 2 units of padding. Icon and Highlight forward to the
 * icon, and disabling the button halves the icon's opacity.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Buttons;

public class IconToggleButton : CandideToggleButton
{
    public readonly CandideIcon CandideIcon;

    public string Icon
    {
        get => CandideIcon.Icon;
        set => CandideIcon.Icon = value;
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            // Dims the icon while disabled; the toggled look comes separately from IsPressed.
            CandideIcon.Opacity = Enabled ? 1f : 0.5f;
        }
    }

    public IconToggleButton(string iconId, IconFlag sizeFlag)
    {
        Padding = new CandideThickness(2);
        CandideIcon = new CandideIcon(sizeFlag)
        {
            Icon = iconId
        };

        SetChild(CandideIcon);
    }

    /// <summary>
    /// Separate from the toggle state; the caller sets it independently.
    /// </summary>
    public bool Highlight
    {
        get => CandideIcon.Highlight;
        set => CandideIcon.Highlight = value;
    }
}
