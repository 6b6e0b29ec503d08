/*
 * Toggle swatch: a 12-by-12 colored panel centered in a 14-by-14 black frame, with a small
 * checkmark icon shown while the button is on. The checkmark follows only ToggledOn and
 * ToggledOff, so a state changed through SetToggleSilent leaves the checkmark as it was.
 */
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class ColorToggleButton : CandideToggleButton
{
    private readonly CandidePanel _color;

    #region Fields

    /// <summary>
    /// Hidden until the button is toggled on, and drawn from its top-left corner over the swatch.
    /// </summary>
    private readonly CandideIcon _checkmarkIcon = new CandideIcon(IconFlag.Size8)
    {
        Icon = "ui:yes",
        Visible = false,
        DrawStyle = DrawStyle.DrawTopLeft
    };

    #endregion
    #region Properties

    /// <summary>
    /// The color is stored as the inner panel's background.
    /// </summary>
    public Color DisplayColor
    {
        get => _color.Background.Value;
        set => _color.Background = value;
    }

    #endregion
    #region Functions

    public ColorToggleButton(Color displayColor)
    {
        // These handlers keep the checkmark's visibility in step with each real state change.
        ToggledOn += (sender, args) =>
        {
            _checkmarkIcon.Visible = true;
        };
        ToggledOff += (sender, args) =>
        {
            _checkmarkIcon.Visible = false;
        };

        // Matches the checkmark to the state at construction time.
        if (IsToggled)
        {
            _checkmarkIcon.Visible = true;
        }

        // The 14-unit frame around the 12-unit swatch leaves a black border of (14 - 12) / 2 = 1
        // unit on each side.
        var topPanel = new CandidePanel()
        {
            Width = 14,
            Height = 14,
            Background = Color.Black
        };

        _color = new CandidePanel()
        {
            Width = 12,
            Height = 12,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };

        DisplayColor = displayColor;
        Padding = new CandideThickness(2,2,4,4);

        topPanel.AddChild(_color);
        topPanel.AddChild(_checkmarkIcon);

        SetChild(topPanel);
    }

    #endregion
}
