/*
 * Builds a 256 by 540 window with a draggable, localized title in upper case. Below it, separators
 * divide two furniture controls. The first is an inventory view 360 high, set up as a sidebar. The
 * second is a style-select view 200 high that rejects focus. Both controls are public read-only
 * fields, so other code can reach them once the window exists.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.UserControls;
using Microsoft.Xna.Framework;
using Shared.Text;
using HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment;
using VerticalAlignment = Calratec.CandideUI.VerticalAlignment;

namespace Calratec.PlayerMode.Furniture;

public class FurnitureWindow : CandideWindow
{
    public readonly FurnitureUserControl FurnitureControl;
    public readonly FurnitureUserControl StyleControl;

    public FurnitureWindow() : base(WindowGraphics.Standard)
    {
        Width = 256;
        Height = 540;

        CandidePanel titlePanel = new CandidePanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Width = Width.Value,
            Margin = new CandideThickness(0, 0, 0, 4)
        };

        CandideTextLabel titleLabel = new CandideTextLabel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0, 0, 4, 0),
            TextStyle = CandideTextStyle.MainSmall,
            Text = StringDefinitions.GetString("Constructions_FurnitureMode").ToUpper()
        };

        titlePanel.AddChild(new CandideWindowAnchorDrag(this,
            new Rectangle(0, 0, titlePanel.Width.Value, 16))
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        });

        titlePanel.AddChild(titleLabel);

        CandideVerticalStackPanel verticalStackPanel = new CandideVerticalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        
        verticalStackPanel.AddChild(titlePanel);
        verticalStackPanel.AddChild(new CandideHorizontalSeparator() { Width = Width });

        // The fixed height of 360 leaves room below for the separator and the 200-high style
        // control.
        FurnitureControl = new FurnitureUserControl(FurnitureListView.ViewStyle.Inventory, Width.Value)
        {
            VerticalAlignment = VerticalAlignment.Top,
            Height = 360
        };

        FurnitureControl.FurnitureListView.SetUpSidebarView();
        
        verticalStackPanel.AddChild(FurnitureControl);
        
        verticalStackPanel.AddChild(new CandideHorizontalSeparator() { Width = Width });

        // Unlike the inventory control, this one gets no sidebar setup.
        StyleControl = new FurnitureUserControl(FurnitureListView.ViewStyle.StyleSelect, Width.Value)
        {
            VerticalAlignment = VerticalAlignment.Top,
            Height = 200,
            RejectsFocus = true
        };

        verticalStackPanel.AddChild(StyleControl);
        
        SetChild(verticalStackPanel);
    }

    /// <summary>
    /// Adds nothing to the base behavior.
    /// </summary>
    protected override void OnWindowShown()
    {
        base.OnWindowShown();
    }
}
