/*
 * Shows the player's unlocked blessings as a selectable list beside a detail area inside the altar
 * window. The grid holds the list on the left, a separator in the middle, and a context panel on
 * the right. The context panel shows either a prompt or a BlessingsView for the selected blessing.
 * The constructor builds the list once, and SetState rebuilds it when the altar state reports a
 * blessings change.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Shared.Data;
using Shared.Models.Gods;
using Shared.Text;

namespace Calratec.CandideUI.WorshipUi.Altar;

public class BlessingsList : CandidePanel, IAltarContext
{
    /// <summary>
    /// Fixed pixel layout: two auto-sized columns for the list and separator, with the rest of the
    /// width left for the detail panel.
    /// </summary>
    private readonly CandideGrid _grid = new()
    {
        Top_Pixels = 155,
        Left_Pixels = 0,
        Width = 609,
        Height = 310,
        Padding = new CandideThickness(6, 12, 6, 12),
        ColumnsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill }
    };

    private readonly BlessingsView _blessingsView = new();
    private readonly CandidePanel _placeholder = new();
    private readonly CandideListView _listView = new() { GridColumn = 0, Width = 200 };
    private readonly CandidePanel _context = new() { GridColumn = 2, HorizontalAlignment = HorizontalAlignment.Center };

    public SpriteSheet GetBackground => CandideAltarWindow.AltarLevellingSheet;

    public BlessingsList()
    {
        _placeholder.AddChild(new CandideTextLabel { StringId = "Blessings_Select" });
        _context.AddChild(_placeholder);

        _listView.SelectedChanged += (_, args) =>
        {
            // Ignores entries without a string tag, such as the header, and any id no longer in
            // the unlocked set, so only unlocked blessings reach the detail view.
            if (args?.Tag is not string id || GameState.UnlockedBlessings.Contains(id) == false) return;

            _blessingsView.CurrentBlessing = BlessingsDataBase.GetBlessingOrMissing(id);
            _context.ClearChildren();
            _context.AddChild(_blessingsView);
        };

        // Fills the list before it joins the grid, so the panel opens with current data.
        BlessingsManagerOnAvailableBlessingsChanged();

        _grid.AddChild(_listView);
        _grid.AddChild(new CandideVerticalSeparator
        {
            VerticalAlignment = VerticalAlignment.Stretch, GridColumn = 1, Margin = new CandideThickness(6, 0)
        });
        _grid.AddChild(_context);

        AddChild(_grid);
    }
    
    protected override void OnMount()
    {
        // The dialogue starts before base.OnMount, and focus goes to the list after it.
        PlayerUi.AltarWindow?.Dialogue.StartDialog(null, "altar/blessings/blessings");

        base.OnMount();
        
        _listView.RequestFocus();
    }

    public void SetState(AltarState state)
    {
        // Rebuilds only when the blessings flag is set, so toggling this view on with no change
        // keeps the current list and selection.
        if (state.BlessingsHasChanged) BlessingsManagerOnAvailableBlessingsChanged();
    }

    private void BlessingsManagerOnAvailableBlessingsChanged()
    {
        // If the selected blessing is no longer unlocked, the detail panel returns to the prompt
        // and the selection is cleared before the items are replaced.
        if (_listView.SelectedItem?.Tag is string id && GameState.UnlockedBlessings.Contains(id) == false) {
            _context.ClearChildren();
            _context.AddChild(_placeholder);
            _listView.SelectedItem = null;
        }

        // Every rebuild clears and refills the whole list; the header is added with AddNonItem
        // rather than as a selectable entry.
        _listView.ClearAllItems();
        _listView.AddNonItem(new CandideTextLabel
        {
            TextStyle = CandideTextStyle.Main,
            Text = StringDefinitions.GetString("Blessings"),
            Margin = new CandideThickness(0, 0, 0, 10),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextAlign = TextHorizontalAlignment.Center
        });

        foreach (var blessingId in GameState.UnlockedBlessings)
        {
            // Unlocked ids with no database entry are skipped silently; each added item is tagged
            // with its id for the selection handler.
            if (BlessingsDataBase.TryGetBlessing(blessingId, out var blessing))
            {
                _listView.AddItem(new CandideRecipeListItem(blessing.IconId, IconFlag.None)
                {
                    StringId = blessing.Name,
                    Tag = blessing.Id,
                    Padding = new CandideThickness(6, 2, 6, 3),
                    HorizontalAlignment = HorizontalAlignment.Stretch
                });
            }
        }
    }
}
