/*
 * Lays out a text label and a CalratecCheckbox in a two-column auto-sized grid, and exposes
 * tooltip content through ITooltipContent. The flip flag swaps the two columns and moves the
 * 6-unit gap, so the gap always sits between label and box. The whole row acts as the focus target
 * and forwards controller A to the inner checkbox.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;
using Calratec.CandideUI.Input;

namespace Calratec.CalratecUI.Input;

public class CalratecCheckboxLabel : CandideGrid, ITooltipContent
{
    public readonly TranslationCenteredTextLayout Label;
    public readonly CalratecCheckbox Checkbox;
    private Func<IEnumerable<CandideUiElement>>? _getTooltipContent;

    public string Text
    {
        get => Label.Text;
        set
        {
            if (Label.Text == value) return;
            Label.Text = value;
            // Null, empty or whitespace text hides the label, so the checkbox is shown alone.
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

    public CalratecCheckboxLabel(
        CheckboxType checkboxType,
        int? labelWidth = null,
        bool flip = false
    ) : base()
    {
        // With flip false the label sits in column 0 with a right margin of 6, and the box is in
        // column 1. With flip true the label moves to column 1 with a left margin of 6, and the
        // box is in column 0.
        Label = new TranslationCenteredTextLayout
        {
            Width = labelWidth,
            GridColumn = (flip ? 1 : 0),
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(
                flip ? 6 : 0,
                0,
                flip ? 0 : 6,
                0
            )
        };

        Checkbox = new CalratecCheckbox(checkboxType)
        {
            GridColumn = (!flip ? 1 : 0),
            VerticalAlignment = VerticalAlignment.Center
        };

        // Auto proportions make each column size itself to its content.
        DefaultColumnProportion = Proportion.Auto;

        AddChild(Label);
        AddChild(Checkbox);
    }

    public override CandideUiElement GetFocusable()
    {
        // Returning this makes the whole row, not the inner checkbox, receive focus.
        return this;
    }

    public override void OnControllerAPressed()
    {
        // The press is forwarded to the checkbox so it toggles; base is not called.
        Checkbox.OnControllerAPressed();
    }

    public Func<IEnumerable<CandideUiElement>>? GetTooltipContent
    {
        get => _getTooltipContent;
        set
        {
            _getTooltipContent = value;
            // Each assignment sets the flag so tooltip code can detect new content. The flag is
            // never cleared here.
            TooltipHasBeenUpdated = true;
        }
    }

    /// <summary>
    /// The anchors sit 2 scaled units outside the top corners. For example, at scale 2 with width
    /// 100 they are (-4,-4) and (104,-4).
    /// </summary>
    public Vector2 LocalLeftAnchorPoint =>
        new Vector2((-2 * CandideUiSystem.Scale), (-2 * CandideUiSystem.Scale));

    public Vector2 LocalRightAnchorPoint =>
        new Vector2((ActualBounds.Width + 2 * CandideUiSystem.Scale), (-2 * CandideUiSystem.Scale));

    public Func<IEnumerable<CandideUiElement>>? GetComparisonTooltipContent
    {
        get;
        set;
    }

    public Func<CandideTooltipGrowthDirection>? GetPreferredTooltipGrowthDirection
    {
        get;
        set;
    }

    public bool TooltipHasBeenUpdated
    {
        get;
        set;
    }
}
