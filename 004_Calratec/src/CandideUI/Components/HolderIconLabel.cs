/*
 * Shows an icon followed by a text label in a two-column grid. The icon column sizes to its
 * content and the label fills the rest. The properties forward to the inner icon and label, and
 * Text also remeasures this holder.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components.Holder;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using FontStashSharp.RichText;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.CandideUI.Components;

public class HolderIconLabel : CandideHolderBase
{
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
            if (Label.Text == value)
                return;

            Label.Text = value;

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

    public readonly CandideIcon CandideIcon;
    public readonly CandideTextLabel Label;

    public HolderIconLabel(IconFlag sizeFlags, TextHorizontalAlignment textAlign)
    {
        var iconElement = new CandideIcon(sizeFlags)
        {
            GridColumn = 0,
        };

        var candideTextLabel = new CandideTextLabel()
        {
            Margin = textAlign == TextHorizontalAlignment.Right ? new CandideThickness(0, 0, 4, 0) : new CandideThickness(2, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = textAlign,
            GridColumn = 1,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        var layout = new CandideGrid()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill
            }
        };

        CandideIcon = iconElement;
        Label = candideTextLabel;
        
        layout.AddChild(iconElement);
        layout.AddChild(candideTextLabel);
        
        SetChild(layout);
    }
}
