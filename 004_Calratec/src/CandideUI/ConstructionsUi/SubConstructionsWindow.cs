/*
 * Lists the options of a sub-selected construction, one grid row per option, pairing a hotkey
 * display with that option's icon and translated name.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Text;

namespace Calratec.CandideUI.ConstructionsUi;

public class SubConstructionsWindow : CandideWindow
{
    /// <summary>
    /// The hotkey column is sized to its content and the name column takes the remaining width.
    /// </summary>
    private readonly CandideGrid _mainGrid = new()
    {
        ColumnsProportions =
        {
            Proportion.Auto,
            Proportion.Fill,
        }
    };

    public SubConstructionsWindow()
    {
        SetChild(_mainGrid);
    }

    private SubPlacingConstruction _subSelectedConstruction;

    public void SetSubConstruction(SubPlacingConstruction subSelectedConstruction)
    {
        // The same reference means the rows are already built, so rows are rebuilt only for a new
        // object.
        if (_subSelectedConstruction == subSelectedConstruction) return;

        _subSelectedConstruction = subSelectedConstruction;
        _mainGrid.ClearChildren();

        for (int i = 0; i < subSelectedConstruction.Constructions.Length; i++)
        {
            var con = ConstructionDataBase.GetConstructionOrMissing(subSelectedConstruction.Constructions[i]);

            var kb = i switch
            {
                0 => Calratec.Input.Keybinds.HotKey1,
                1 => Calratec.Input.Keybinds.HotKey2,
                2 => Calratec.Input.Keybinds.HotKey3,
                3 => Calratec.Input.Keybinds.HotKey4,
                _ => null,
            };
            // Only four hotkeys exist; a fifth option logs a warning and stops, keeping the rows
            // already added.
            if (kb == null)
            {
                WarningHelper.Warning("Construction sub options go beyond the maximum hotkey count of 4");
                return;
            }

            _mainGrid.AddChild(new CandideKeybindDisplay(kb)
            {
                GridRow = i,
                VerticalAlignment = VerticalAlignment.Center,
            });

            _mainGrid.AddChild(new TranslationCenteredIconLabel(IconFlag.Size32)
            {
                CandideIcon =
                {
                    Scale = new (0.75f)
                },
                GridRow = i,
                GridColumn = 1,
                Text = con.Name.GetTranslation(),
                Icon = con.IconId!,
            });
        }
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();

        // Forgetting the cached selection makes the next SetSubConstruction rebuild the rows after
        // the window is reopened.
        _subSelectedConstruction = null;
    }
}
