/*
 * Icon button that draws a progress overlay for cooldown-style display and offers tooltip content.
 * Progress is read and written on the inner progress icon, and the button never changes it itself,
 * so callers must update it. Disabling the button halves the icon's opacity.
 */
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideIconCooldownButton : CandideButtonBase, ITooltipContent
{
    /// <summary>
    /// Forwards straight to the progress icon. The value's range and meaning are defined by
    /// CandideProgressIcon.
    /// </summary>
    public float Progress
    {
        get => Icon.Progress;
        set => Icon.Progress = value;
    }

    protected readonly CandideProgressIcon Icon;

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            Icon.Opacity = Enabled ? 1f : 0.5f;
        }
    }

    public CandideIconCooldownButton(string iconId, IconFlag sizeFlag = IconSet.DefaultIconFlag)
    {
        Padding = new CandideThickness(2);
        // The icon is drawn from its top-left corner inside the 2-unit padding.
        Icon = new CandideProgressIcon(sizeFlag)
        {
            Icon = iconId,
            DrawStyle = DrawStyle.DrawTopLeft
        };

        SetChild(Icon);
    }
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    /// <summary>
    /// At Scale 1 and a width of 40, the right anchor is (42, -2).
    /// </summary>
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
