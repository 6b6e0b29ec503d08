/*
 * Button that lays out an icon and a centered translated label side by side in a one-row grid. The
 * icon column sizes to its content and the label column fills the remaining width. Icon and Text
 * pass straight through to the two child controls, and disabling the button halves the icon's
 * opacity while the text keeps its own look.
 */
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideGridIconLabelButton : CandideButtonBase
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
            // Returns early when the text is unchanged, so the label is not reassigned with the
            // same value.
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

    /// <summary>
    /// The int is the label width; the icon uses the default size flag.
    /// </summary>
    public CandideGridIconLabelButton(string iconId, int? size) : this(iconId, IconSet.DefaultIconFlag, size)
    {
    }

    public CandideGridIconLabelButton(string iconId, IconFlag sizeFlag, int? labelWidth = null)
    {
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
        // The grid becomes the button's only child.
        SetChild(mainGrid);
    }
}
