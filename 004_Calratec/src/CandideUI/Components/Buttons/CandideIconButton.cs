/*
 * Button showing a single icon inside 2 units of padding, which also supplies tooltip content
 * through ITooltipContent. Icon and Highlight forward to the inner icon, and the Enabled setter
 * dims it to half opacity while disabled.
 */
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideIconButton : CandideButtonBase, ITooltipContent
{
    public readonly CandideIcon CandideIcon;

    public string Icon
    {
        get => CandideIcon.Icon;
        set => CandideIcon.Icon = value;
    }

    public bool Highlight
    {
        get => CandideIcon.Highlight;
        set => CandideIcon.Highlight = value;
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            // Reads Enabled back after setting it, so the opacity follows whatever the base
            // actually stored.
            CandideIcon.Opacity = Enabled ? 1f : 0.5f;
        }
    }

    public CandideIconButton(string iconId, IconFlag sizeFlag = IconFlag.Medium)
    {
        Padding = new CandideThickness(2);
        CandideIcon = new CandideIcon(sizeFlag)
        {
            Icon = iconId
        };

        SetChild(CandideIcon);
    }
    /// <summary>
    /// The tooltip callbacks are plain properties; assigning them here does not set
    /// TooltipHasBeenUpdated.
    /// </summary>
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    /// <summary>
    /// The tooltip anchors sit 2 scaled units above and outside the left and right edges. At Scale
    /// 2 the right anchor is (Width + 4, -4).
    /// </summary>
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
