/*
 * Builds a list of all gods from GodsDataBase, in which only discovered gods can be selected. An
 * entry is selectable if the god's Id is "minerva" or its GodProgression level is at least 1;
 * every other god appears disabled with a generic undiscovered label. Selecting an entry copies
 * its Tag into SelectedGodId, and the setter raises GodChanged only when the value actually
 * changes.
 */
using System;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Graphics;
using Shared.Data;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class SimpleGodList : CandidePanel
{
    /// <summary>
    /// The event handler receives the newly selected god Id.
    /// </summary>
    public event EventHandler<string> GodChanged;

    public string SelectedGodId
    {
        get
        {
            return _selectedGodId;
        }
        set
        {
            // Assigning the current value again does nothing, so listeners never see duplicate
            // notifications.
            if (_selectedGodId == value)
            {
                return;
            }

            _selectedGodId = value;
            GodChanged?.Invoke(this, _selectedGodId);
        }
    }

    public SimpleGodList()
    {
        var gods = GodsDataBase.GetAllGods(false);
        foreach (var god in gods)
        {
            // Because && binds tighter than ||, "minerva" is always selectable, and any other god
            // needs a progression entry with Level >= 1; a missing entry counts as undiscovered.
            if (god.Id == "minerva" || GameState.GodProgression.TryGetValue(god.Id, out var godProgression) && godProgression.Level >= 1)
            {
                _listView.AddItem(new CandideRecipeListItem(god.IconId, IconFlag.HudC)
                {
                    StringId = god.Name,
                    Tag = god.Id,
                });
            }
            else
            {
                // Locked entries get no Tag, so selecting one is ignored by the handler below, and
                // their real name stays hidden behind "Gods_Undiscovered".
                _listView.AddItem(new CandideRecipeListItem(god.IconId, IconFlag.Black)
                {
                    StringId = "Gods_Undiscovered",
                    Enabled = false,
                });
            }
        }

        _listView.SelectedChanged += (_, args) =>
        {
            // A null argument or a null Tag leaves the selection unchanged.
            if (args?.Tag != null)
            {
                SelectedGodId = args.Tag;
            }
        };
        AddChild(_listView);
    }

    private readonly CandideListView _listView = new();
    /// <summary>
    /// The selection starts as an empty string, so the first real selection always raises
    /// GodChanged.
    /// </summary>
    private string _selectedGodId = string.Empty;
}
