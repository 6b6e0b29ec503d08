/*
 * Places a text label beside a CalratecIntSpinner in a horizontal stack. The label text and
 * colours are exposed as pass-through properties, and tooltip content is provided through
 * ITooltipContent. Blank text hides the label, and assigning a tooltip source sets
 * TooltipHasBeenUpdated.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Input;

public class CalratecIntSpinnerLabel : CalratecHorizontalStackPanel, ITooltipContent
{
    public readonly CandideTextLabel Label;
    public readonly CalratecIntSpinner IntSpinner;
    private Func<IEnumerable<CandideUiElement>>? _getTooltipContent;

    public string Text
    {
        get => Label.Text;
        set
        {
            if (Label.Text == value) return;
            Label.Text = value;
            // Null, empty or whitespace text hides the label, leaving only the spinner visible.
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

    public CalratecIntSpinnerLabel() : base()
    {
        // The 6-unit right margin separates the label from the spinner that follows it.
        Label = new CandideTextLabel
        {
            GridColumn = 0,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0, 0, 6, 0)
        };

        IntSpinner = new CalratecIntSpinner()
        {
            GridColumn = 1,
            VerticalAlignment = VerticalAlignment.Center,
        };

        AddChild(Label);
        AddChild(IntSpinner);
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
