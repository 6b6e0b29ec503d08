/*
 * Builds a 200 by 200 window that holds a furniture control in its StyleSelect view. On top is a
 * draggable title bar with a localized caption in upper case, then a separator. The control's list
 * is set up as a sidebar, and the control stays public so other code can reach it.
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

public class FurnitureStyleWindow : CandideWindow
{
    public FurnitureUserControl FurnitureControl;

    public FurnitureStyleWindow() : base(WindowGraphics.Standard)
    {
        Width = 200;
        Height = 200;
        
        // The panel copies the window width once here, so it does not follow later width changes.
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
            Text = StringDefinitions.GetString("FurnitureUi_StyleWindow").ToUpper()
        };

        // The drag anchor spans the panel width in a strip 16 high, so dragging the title bar
        // moves the window.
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
        // The separator is given the same width as the window.
        verticalStackPanel.AddChild(new CandideHorizontalSeparator() { Width = Width });

        FurnitureControl = new FurnitureUserControl(FurnitureListView.ViewStyle.StyleSelect, Width.Value)
        {
            VerticalAlignment = VerticalAlignment.Top
        };

        FurnitureControl.FurnitureListView.SetUpSidebarView();

        verticalStackPanel.AddChild(FurnitureControl);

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
