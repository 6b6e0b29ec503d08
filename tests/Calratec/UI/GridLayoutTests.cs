using System.Runtime.CompilerServices;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.SkillsAndFavourUi;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer.Models;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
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

    /// <summary>A label given a bigger text style after its layout takes the room of the new font (it kept the old size).</summary>
    [Fact]
    public void ALabelGivenAnotherTextStyleIsMeasuredInItsNewFont()
    {
        FontManager.Initialize();
        var label = new CandideTextLabel { Text = "Settings" };
        var main = label.Measure(new Vector2(500, 100));

        label.TextStyle = CandideTextStyle.Title;
        Assert.True(label.Measure(new Vector2(500, 100)).Y > main.Y);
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

    /// <summary>
    /// The job window's recipe list: of a recipe taken out and one added after, the one taken out
    /// leaves the items and the one added takes a row of its own (it took the row of the last one).
    /// </summary>
    [Fact]
    public void AnItemAddedToAListAfterARemovalTakesARowOfItsOwn()
    {
        var list = new CandideListView();
        var items = Enumerable.Range(0, 3).Select(_ => new CandideToggleButton()).ToList();
        items.ForEach(item => list.AddItem(item));
        list.RemoveItem(items[1]);
        var added = new CandideToggleButton();
        list.AddItem(added);

        Assert.Equal([items[0], items[2], added], list.Items);
        Assert.Equal(3, list.Items.Select(item => item.GridRow).Distinct().Count());
    }

    /// <summary>
    /// The favours window's grid: each line's ends lie on the holders of the favours it links, where
    /// a click takes them (HudC, the nodes' icon size, was the 18 px Small, and the nodes lay 50 px
    /// apart where the lines' ends lay 61).
    /// </summary>
    [Fact]
    public void TheFavourGridsLinesEndOnTheHoldersOfItsFavours()
    {
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        try
        {
            GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = new PlayerCharacterModel() };
            var favours = new NewFavoursUserControl(GameState.LocalPlayer.Character.Character);
            var size = favours.Measure(new Vector2(4096));
            favours.Arrange(new Rectangle(0, 0, (int)size.X, (int)size.Y));

            var lines = (CandideLinesFavourPanel)favours.GetChild(0);
            var holders = favours.Grid.ChildrenCopy.OfType<NewFavourHolder>().Select(f => f.GetFocusable().Bounds).ToList();
            Assert.All(lines.Lines.SelectMany(l => new[] { l.Start, l.End }), end =>
                Assert.Contains(holders, h => h.Contains(lines.ActualBounds.Location.ToVector2() + end)));
        }
        finally
        {
            Content.DefaultTexture = null;
        }
    }
}
