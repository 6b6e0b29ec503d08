/*
 * Lists unlocked world ordinances on the left and shows the selected one's details on the right,
 * with a prompt while nothing is selected. The constructor fills the list once. SetState rebuilds
 * it only when the altar state flags an ordinance change. A selection whose ordinance stops being
 * unlocked resets the detail panel.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Shared.Data;
using Shared.Text;

namespace Calratec.CandideUI.WorshipUi.Altar;

public class OrdinanceList : CandidePanel
{
    private readonly CandideGrid _grid = new();
    private readonly OrdinanceView _ordinanceView = new();
    private readonly CandidePanel _placeholder = new();
    private readonly CandideListView _listView = new() { GridColumn = 0 };
    private readonly CandidePanel _context = new() { GridColumn = 2 };

    public OrdinanceList()
    {
        _placeholder.AddChild(new CandideTextLabel { StringId = "Ordinance_Select" });
        _context.AddChild(_placeholder);
        
        _listView.SelectedChanged += (_, args) =>
        {
            // The header and ids that are no longer unlocked are ignored, so only unlocked
            // ordinances reach the detail view.
            if (args?.Tag is not string id || GameState.UnlockedOrdinances.Contains(id) == false) return;

            _ordinanceView.WorldOrdinance = WorldOrdinancesDataBase.GetWorldOrdinanceOrMissing(id);
            _context.ClearChildren();
            _context.AddChild(_ordinanceView);
        };

        // Called with null for the first fill; the rebuild does not read its argument.
        OrdinanceManagerOnAvailableOrdinancesChanged(null);

        _grid.AddChild(_listView);
        _grid.AddChild(new CandideVerticalSeparator { VerticalAlignment = VerticalAlignment.Stretch, GridColumn = 1 });
        _grid.AddChild(_context);

        AddChild(_grid);
    }
    
    public void SetState(AltarState state)
    {
        // Rebuilds only when the ordinance flag is set, passing along the change args.
        if (state.OrdinancesHasChanged) OrdinanceManagerOnAvailableOrdinancesChanged(state.OrdinancesArgs);
    }

    private void OrdinanceManagerOnAvailableOrdinancesChanged(AvailableOrdinancesChangedArgs? args)
    {
        // Clears a selection whose ordinance has been removed before the items are replaced.
        if (_listView.SelectedItem?.Tag is string id && GameState.UnlockedOrdinances.Contains(id) == false) {
            _context.ClearChildren();
            _context.AddChild(_placeholder);
            _listView.SelectedItem = null;
        }
        
        _listView.ClearAllItems();
        _listView.AddNonItem(new CandideTextLabel
        {
            TextStyle = CandideTextStyle.Title,
            StringId = "Ordinance_Ordinances",
            Margin = new CandideThickness(0, 0, 0, 10)
        });

        // Ids missing from the ordinance database are skipped; each remaining item carries its id
        // as Tag for the selection handler.
        foreach (var ordinanceId in GameState.UnlockedOrdinances)
            if (WorldOrdinancesDataBase.TryGetWorldOrdinance(ordinanceId, out var ordinance))
            {
                var listItem = new CandideListItem { Tag = ordinance.Id };
                listItem.MainPanel.AddChild(new CandideTextLabel
                {
                    StringId = ordinance.Name, Padding = new CandideThickness(4, 4),
                });
                _listView.AddItem(listItem);
            }
    }
}
