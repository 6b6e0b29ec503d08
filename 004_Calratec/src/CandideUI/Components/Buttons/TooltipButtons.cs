/*
 * Button variants that add tooltip support through ITooltipContent. TooltipButtonBase adds it to a
 * plain button with no content, TooltipGridIconLabelButton repeats the icon-and-label grid layout
 * with it, and TooltipLabelButton adds it to the text-only label button. In each, the tooltip
 * callbacks are plain properties, and the anchors sit 2 scaled units above and outside the
 * interaction bounds.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components.Buttons;

/// <summary>
/// Adds no child, so content has to come from a subclass.
/// </summary>
public class TooltipButtonBase : CandideButtonBase, ITooltipContent
{
    /// <summary>
    /// Assigning this does not set TooltipHasBeenUpdated, unlike CandideToggleButton.
    /// </summary>
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    /// <summary>
    /// At Scale 1 and a width of 80, the right anchor is (82, -2).
    /// </summary>
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}

/// <summary>
/// Same layout and forwarding as CandideGridIconLabelButton but derived directly from
/// CandideButtonBase. It is therefore not a CandideGridIconLabelButton for type checks, and changes
/// to one are not picked up by the other.
/// </summary>
public class TooltipGridIconLabelButton : CandideButtonBase, ITooltipContent
{
    public readonly CandideIcon CandideIcon;

    public readonly TranslationCenteredTextLayout TextLabel;

    public string Icon
    {
        get => CandideIcon.Icon;
        set => CandideIcon.Icon = value;
    }

    public string Text
    {
        get => TextLabel.Text;
        set
        {
            if(TextLabel.Text == value) { return;}
            TextLabel.Text = value;
        }
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            CandideIcon.Opacity = Enabled ? 1f : 0.5f;
        }
    }

    public TooltipGridIconLabelButton(string iconId, IconFlag sizeFlag, int? labelWidth = null)
    {
        // An Auto column for the icon, a Fill column for the text and one Fill row.
        var mainGrid = new CandideGrid()
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill
            },
            RowsProportions =
            {
                Proportion.Fill
            },
            Margin = new CandideThickness(3,0,2,0),
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        CandideIcon = new CandideIcon(sizeFlag)
        {
            GridColumn = 0,
            Icon = iconId,
            VerticalAlignment = VerticalAlignment.Center
        };

        TextLabel = new TranslationCenteredTextLayout()
        {
            Width = labelWidth,
            Height = (int)CandideIcon.GetIconSizeForFlags(sizeFlag).Y,
            GridColumn = 1,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Padding = new CandideThickness(0,0,2,2)
        };

        mainGrid.AddChild(CandideIcon);
        mainGrid.AddChild(TextLabel);
        // The grid is the button's only child.
        SetChild(mainGrid);
    }
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}

/// <summary>
/// Passing a null height keeps the label button's default of 18.
/// </summary>
public class TooltipLabelButton : CandideLabelButton, ITooltipContent
{
    public TooltipLabelButton(int width, int? height = null) : base(width, height)
    {
    }
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    /// <summary>
    /// The same anchor formula as the other buttons, measured from this button's own interaction
    /// bounds.
    /// </summary>
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
