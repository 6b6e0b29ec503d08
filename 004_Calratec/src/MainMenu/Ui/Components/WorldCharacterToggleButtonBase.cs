/*
 * A toggle list entry that lays out four vertical stack panels side by side in a grid, for
 * subclasses to fill. The first column sizes to its content and the other three use the grid's
 * default proportion, with small margins around the middle panels and the last panel aligned
 * right. Once toggled on, the entry locks, and the whole grid is the button's single child.
 */
namespace Calratec.MainMenu.Ui.Components;

using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;

public class WorldCharacterToggleButtonBase : CalratecListBase
{
    protected readonly CandideVerticalStackPanel StackPanel0 = new CandideVerticalStackPanel
    {
        GridColumn = 0,
    };
    protected readonly CandideVerticalStackPanel StackPanel1 = new CandideVerticalStackPanel
    {
        GridColumn = 1,
        Margin = new CandideThickness(6, 0)
    };
    protected readonly CandideVerticalStackPanel StackPanel2 = new CandideVerticalStackPanel
    {
        GridColumn = 2,
        Margin = new CandideThickness(6, 0),
    };
    protected readonly CandideVerticalStackPanel StackPanel3 = new CandideVerticalStackPanel
    {
        GridColumn = 3,
        HorizontalAlignment = HorizontalAlignment.Right
    };

    public WorldCharacterToggleButtonBase()
    {
        this.Padding = new CandideThickness(2, 2, 6, 3);
        this.HorizontalAlignment = HorizontalAlignment.Stretch;

        // Once on, the entry locks in the on state.
        this.LockWhenToggledOn = true;

        // The four proportions match the four stack panels, whose GridColumn values are 0 to 3.
        var grid = new CandideGrid
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.GridDefault,
                Proportion.GridDefault,
                Proportion.GridDefault,
            },
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };

        grid.AddChild(StackPanel0);
        grid.AddChild(StackPanel1);
        grid.AddChild(StackPanel2);
        grid.AddChild(StackPanel3);
        this.SetChild(grid);
    }
}
