/*
 * A text-only counterpart of the icon label: a two-column grid holding one
 * TranslationCenteredTextLayout. The label sits in the Fill column, which is column 1 normally and
 * column 0 when flipOrientation is set, while the other, Auto column stays empty. Blank text hides
 * the label, and its margin and padding are saved and restored across visibility changes. Setting
 * GetTooltipContent raises TooltipHasBeenUpdated.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components;

public class TranslationCenteredLabel : CandideGrid, ITooltipContent
{
    public readonly TranslationCenteredTextLayout Label;
    private CandideThickness _oldLabelMargin, _oldLabelPadding;
    private Func<IEnumerable<CandideUiElement>> _getTooltipContent;

    public string Text
    {
        get => Label.Text;
        set
        {
            if (Label.Text == value) return;

            Label.Text = value;
            // Visibility reads the label's text back, so a null, empty or whitespace-only string
            // hides it and any other text shows it.
            Label.Visible = !string.IsNullOrWhiteSpace(Text);
            InvalidateMeasure();
        }
    }

    public StringId StringId
    {
        get => Label.StringId;
        set
        {
            // Only the Id is compared; after the id is applied, visibility follows the label's
            // resulting text.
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

            // While the label is hidden, the padding is only stored; the visibility handler writes
            // it to the label when the label is shown.
            if (Label.Visible)
                Label.Padding = value;
            _oldLabelPadding = value;
        }
    }

    public TranslationCenteredLabel(int? labelWidth = null, bool flipOrientation = false)
    {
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
        // The handler below is attached after Visible = false, so the initial spacing is saved
        // here by hand and then zeroed while the label is hidden.
        _oldLabelMargin = Label.Margin;
        _oldLabelPadding = Label.Padding;
        Label.Margin = CandideThickness.Zero;
        Label.Padding = CandideThickness.Zero;

        // On hide, the current margin and padding are saved; on show, the saved values are
        // restored, including any LabelPadding set while the label was hidden.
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

        // In both orientations the label lands in the Fill column: the proportions are added in
        // column order and the label's GridColumn matches.
        if (flipOrientation)
        {
            ColumnsProportions.Add(Proportion.Fill);
            ColumnsProportions.Add(Proportion.Auto);
            AddChild(Label);
        }
        else
        {
            ColumnsProportions.Add(Proportion.Auto);
            ColumnsProportions.Add(Proportion.Fill);
            AddChild(Label);
        }
    }

    public Func<IEnumerable<CandideUiElement>> GetTooltipContent
    {
        get => _getTooltipContent;
        set
        {
            _getTooltipContent = value;
            // Any reassignment marks the tooltip for rebuilding; this class never clears the flag.
            TooltipHasBeenUpdated = true;
        }
    }

    /// <summary>
    /// Tooltip anchors sit 2 scaled units above and outside the left and right edges of
    /// ActualBounds.
    /// </summary>
    public Vector2 LocalLeftAnchorPoint => new(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new(ActualBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
