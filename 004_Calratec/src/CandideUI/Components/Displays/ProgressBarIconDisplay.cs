/*
 * A compact holder that lays an icon beside a progress bar with a centered text label. A
 * two-column grid gives the icon its own width and lets the bar's panel fill the rest. Icon and
 * Text forward to the child controls, and ProgressBar is exposed so callers set its value
 * directly.
 */
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components.Holder;
using FontStashSharp.RichText;

namespace Calratec.CandideUI.Components.Displays;

public class ProgressBarIconDisplay : CandideHolderBase
{
    public readonly CandideIcon CandideIcon;
    public readonly CandideHorizontalProgressBar ProgressBar;
    private readonly CandideTextLabel _text;
    public readonly CandideGrid Grid;

    public ProgressBarIconDisplay()
    {
        Padding = new CandideThickness(3, 3, 4, 3);
        Grid = new CandideGrid
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill
            }
        };
        CandideIcon = new CandideIcon(IconFlag.MediumIcon)
        {
            GridColumn = 0,
            Margin = new CandideThickness(0, 0, 2, 0)
        };
        Grid.AddChild(CandideIcon);
        var panel = new CandidePanel
        {
            GridColumn = 1
        };
        ProgressBar = new CandideHorizontalProgressBar
        {
            Height = 24,
            Width = 50
        };
        _text = new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The label is added after the bar in the same panel and centered, so the text sits in the
        // middle of the bar's area.
        panel.AddChild(ProgressBar);
        panel.AddChild(_text);
        Grid.AddChild(panel);
        SetChild(Grid);
    }

    public string Icon
    {
        get => CandideIcon.Icon;
        set => CandideIcon.Icon = value;
    }

    public string Text
    {
        get => _text.Text;
        set => _text.Text = value;
    }
}
