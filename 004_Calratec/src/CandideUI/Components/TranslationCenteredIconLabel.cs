/*
 * An icon beside a text label in a two-column grid, with the icon on the left, or on the right
 * when flipOrientation is set. The label is visible only while its text is non-blank. It starts
 * hidden with its margin and padding saved and zeroed; becoming visible restores the saved values,
 * and becoming hidden saves the current ones. The Text and StringId setters update visibility and
 * re-measure. Setting GetTooltipContent raises TooltipHasBeenUpdated for the tooltip system.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components;

public class TranslationCenteredIconLabel : CandideGrid, ITooltipContent
{
    public readonly CandideIcon CandideIcon;
    public readonly TranslationCenteredTextLayout Label;
    private CandideThickness _oldLabelMargin, _oldLabelPadding;
    private Func<IEnumerable<CandideUiElement>> _getTooltipContent;
    private bool _hideIcon;

    public string Icon
    {
        get => CandideIcon.Icon;
        set => CandideIcon.Icon = value;
    }

    public string Text
    {
        get => Label.Text;
        set
        {
            // Visibility reads Text back from the label after assignment, so a null, empty or
            // whitespace-only string hides it.
            if (Label.Text == value) return;

            Label.Text = value;
            Label.Visible = !string.IsNullOrWhiteSpace(Text);
            InvalidateMeasure();
        }
    }

    public StringId StringId
    {
        get => Label.StringId;
        set
        {
            // Only the ids are compared, so a StringId with the same Id is ignored. Visibility
            // then follows the text the label holds once the id is applied.
            if (Label.StringId.Id == value.Id) return;

            Label.StringId = value;
            Label.Visible = !string.IsNullOrWhiteSpace(Text);
            InvalidateMeasure();
        }
    }

    public Color TextColor
    {
        get => Label.TextColor;
        set => Label.TextColor = value;
    }

    public Color DisabledTextColor
    {
        get => Label.DisabledTextColor;
        set => Label.DisabledTextColor = value;
    }

    public TextHorizontalAlignment TextAlign
    {
        get => Label.TextAlign;
        set => Label.TextAlign = value;
    }

    public CandideThickness LabelPadding
    {
        get => Label.Padding;
        set
        {
            if (Label.Padding == value) return;

            // While the label is hidden, the padding is not written to it; the value is kept in
            // the backing field, and the visibility handler applies it when the label appears.
            if (Label.Visible)
                Label.Padding = value;
            _oldLabelPadding = value;
        }
    }

    public bool HideIcon
    {
        get => _hideIcon;
        set
        {
            _hideIcon = value;
            // This only toggles the icon's visibility; the icon stays in its grid column.
            CandideIcon.Visible = !_hideIcon;
        }
    }

    public TranslationCenteredIconLabel(IconFlag sizeFlags = default, int? labelWidth = null, bool flipOrientation = false)
    {
        // Normal layout puts the icon in column 0 and the label in column 1; flipped layout
        // reverses this. The label's 4-unit margin is always on the side facing the icon.
        CandideIcon = new CandideIcon(sizeFlags)
        {
            GridColumn = flipOrientation ? 1 : 0
        };

        Label = new TranslationCenteredTextLayout
        {
            Width = labelWidth,
            Margin = flipOrientation ? new CandideThickness(0, 0, 4, 0) : new CandideThickness(4, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = flipOrientation ? TextHorizontalAlignment.Right : TextHorizontalAlignment.Left,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridColumn = !flipOrientation ? 1 : 0,
            Visible = false,
        };
        // Visible = false in the initializer runs before the handler below is attached, so the
        // starting margin and padding are saved by hand and then zeroed.
        _oldLabelMargin = Label.Margin;
        _oldLabelPadding = Label.Padding;
        Label.Margin = CandideThickness.Zero;
        Label.Padding = CandideThickness.Zero;

        // b is the label's new visibility: false saves the current spacing, true restores the
        // saved spacing.
        Label.VisibilityChanged += (_, b) =>
        {
            if (!b)
            {
                _oldLabelMargin = Label.Margin;
                _oldLabelPadding = Label.Padding;
            }
            else
            {
                Label.Margin = _oldLabelMargin;
                Label.Padding = _oldLabelPadding;
            }
        };

        // Proportions are added in column order, so the icon's column is Auto and the label's
        // column is Fill in both layouts.
        if (flipOrientation)
        {
            ColumnsProportions.Add(Proportion.Fill);
            ColumnsProportions.Add(Proportion.Auto);
            AddChild(Label);
            AddChild(CandideIcon);
        }
        else
        {
            ColumnsProportions.Add(Proportion.Auto);
            ColumnsProportions.Add(Proportion.Fill);
            AddChild(CandideIcon);
            AddChild(Label);
        }
    }

    public Func<IEnumerable<CandideUiElement>> GetTooltipContent
    {
        get => _getTooltipContent;
        set
        {
            _getTooltipContent = value;
            // Reassigning the builder marks the tooltip as changed; nothing in this class clears
            // the flag.
            TooltipHasBeenUpdated = true;
        }
    }

    public Vector2 LocalLeftAnchorPoint => new(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    /// <summary>
    /// The right anchor uses ActualBounds width plus 2 scaled units, mirroring the left anchor at
    /// −2.
    /// </summary>
    public Vector2 LocalRightAnchorPoint => new(ActualBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
