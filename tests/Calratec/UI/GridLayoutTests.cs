using Calratec.CandideUI;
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
}
