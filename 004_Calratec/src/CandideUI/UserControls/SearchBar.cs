/*
 * Provides a text box with a search button and raises SearchUpdated with the old and new text
 * after typing has paused for 0.1 seconds. The event fires only if the text differs from the last
 * text it reported. MatchesText lets callers filter their own entries against the current box
 * text.
 */
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.TradingPost.Components;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.UserControls;

public class SearchBar : CandidePanel
{
    private readonly CandideIconButton _searchButton;
    public readonly CandideTextInputBox SearchTextInput;
    public readonly ItemSearchControlHolderGridScrollView Grid = new();
    private readonly CandideGrid _craftBtnPanel;
    private float _searchTimer;
    /// <summary>
    /// Starts empty, so a box built with non-empty starting text reports a change on its first
    /// settled edit even if the text ends up as it began.
    /// </summary>
    private string _lastSearch = string.Empty;
    public event EventHandler<ValueChangedEventArgs<string>> SearchUpdated;

    public SearchBar(string startingText = null)
    {
        _searchButton = new CandideIconButton("magnifying_glass", IconFlag.XSmall)
        {
            Padding = new CandideThickness(2, 2, 2, 2),
            Margin = new CandideThickness(0, 0),
            HorizontalAlignment = HorizontalAlignment.Right,
            GridColumn = 1
        };
        SearchTextInput = new CandideTextInputBox
        {
            Padding = new CandideThickness(6, 4, 0, 4),
            Margin = new CandideThickness(0, 0, 2, 0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
            Background = ColorPaletteHelper.BlackBlue,
            Text = startingText ?? string.Empty,
            SelectAllWhenSelected = true,
            GridColumn = 0,
        };

        SearchTextInput.TextChanged += (_, _) =>
        {
            // Each keystroke restarts the 0.1 second wait, so only the text left after a pause is
            // reported.
            _searchTimer = 0.1f;
        };
        
        // The fill column gives the text box all the width the button does not need.
        _craftBtnPanel = new CandideGrid
        {
            ColumnsProportions =
            {
                Proportion.Fill,
                Proportion.Auto, 
            },
            HorizontalAlignment = HorizontalAlignment.Stretch,

        };

        _craftBtnPanel.AddChild(SearchTextInput);
        _craftBtnPanel.AddChild(_searchButton);

        AddChild(_craftBtnPanel);
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);
        if (_searchTimer > 0)
        {
            _searchTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_searchTimer <= 0)
            {
                // Settling back on the last reported text raises nothing.
                if (SearchTextInput.Text == _lastSearch)
                {
                    return;
                }
                // Raised with a null sender, and the old value is read before _lastSearch is
                // overwritten.
                SearchUpdated?.Invoke(null, new ValueChangedEventArgs<string>(_lastSearch, SearchTextInput.Text));                
                _lastSearch = SearchTextInput.Text;
            }
        }        
    }

    public bool MatchesText(string text)
    {
        // Case is ignored, and an empty search box matches every text.
        return text.Contains(SearchTextInput.Text, StringComparison.OrdinalIgnoreCase);
    }
}
