/*
 * Provides an empty icon-and-label cell for a material requirement inside a holder: the icon takes
 * its natural width and the centred label fills the rest. Nothing is filled in here; the public
 * Icon and Label are set from outside.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;

namespace Calratec.CandideUI.Components.Displays;

public class MaterialRequirementDisplay : CandideHolderBase
{
    public readonly TranslationCenteredTextLayout Label;
    public readonly CandideIcon Icon;
    
    public MaterialRequirementDisplay()
    {
        CandideGrid grid = new() { ColumnsProportions = { Proportion.Auto, Proportion.Fill }, HorizontalAlignment = HorizontalAlignment.Stretch};
        Padding = new CandideThickness(1);

        Icon = new CandideIcon(IconFlag.Medium);
        // The negative top margin lifts the label by one unit relative to the icon.
        Label = new TranslationCenteredTextLayout
        {
            Margin = new CandideThickness(2, -1, 4, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridColumn = 1
        };
        
        grid.AddChild(Icon);
        grid.AddChild(Label);
        
        SetChild(grid);
    }
}
