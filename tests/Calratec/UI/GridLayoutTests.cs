using Calratec.CandideUI;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.UI;

public class GridLayoutTests
{
    /// <summary>Takes all the height it is offered, as a scroll viewer with taller content does.</summary>
    private class TakesWhatIsOffered : CandideUiElement
    {
        protected override Vector2 InternalMeasure(Vector2 availableSize) => availableSize;
    }

    [Fact]
    public void ARowBelowOtherRowsOfAStackIsOfferedTheHeightThatTheyLeave()
    {
        // The settings' Controls page: its toggles above, the bindings' scrolling list below.
        var page = new CandideVerticalStackPanel();
        page.AddChild(new CandidePanel { Height = 30 });
        page.AddChild(new TakesWhatIsOffered());

        Assert.Equal(100, page.Measure(new Vector2(200, 100)).Y);
    }

    [Fact]
    public void EmptyPlaceholdersKeepTheRoomOfTheirCellsSoTheEntriesBesideThemDoNotOverlap()
    {
        // Construction mode's list: a tab of two constructions, the rest of its row placeholders.
        var row = new CandideGrid();
        for (int column = 0; column < 10; column++)
        {
            CandideUiElement cell = column < 2 ? new CandidePanel { Width = 36, Height = 36 } : new CandideHolderBase();
            (cell.GridColumn, cell.Margin) = (column, new CandideThickness(2));
            row.AddChild(cell);
        }

        var entries = row.ChildrenCopy.Take(2).ToList();
        row.Arrange(new Rectangle(0, 0, (int)row.Measure(new Vector2(413, 100)).X, 36));
        Assert.False(entries[0].Bounds.Intersects(entries[1].Bounds));
    }
}
