using System;
using Calratec.CalratecUI.WorshipUi.Altar;
using Calratec.CalratecUI.WorshipUi.Altar2;
using Calratec.CandideUI.Components.Dialogue;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Models.Gods;

namespace Calratec.CandideUI.WorshipUi.Altar;

/// <summary>
/// The altar of a town: the god bar on top, the altar menu on the left, the view the menu picked
/// beside it, and the god's dialogue below. The window takes the background of the view it shows
/// (IAltarContext.GetBackground); all backgrounds have the same size. It closes when the player
/// walks away from the altar.
/// </summary>
public class CandideAltarWindow : CustomGraphicsProximityExtendedWindow
{
    public static readonly SpriteSheet AltarOfferingSheet = Content.SpriteSheet("media/interface/altar/altar_offering_background");

    public static readonly SpriteSheet AltarLevellingSheet = Content.SpriteSheet("media/interface/altar/altar_levelling_background");

    public readonly AltarTopBar AltarTopBar = new() { HorizontalAlignment = HorizontalAlignment.Stretch };

    public readonly CandideAltarDialogueComponent Dialogue = new() { HorizontalAlignment = HorizontalAlignment.Stretch };

    public readonly AltarMainMenu MainMenu;

    private readonly CandidePanel _content = new()
    {
        GridColumn = 1,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
    };

    public CandideAltarWindow(Guid buildingId, ClientTownModel town)
        : base(new CustomBackgroundArgs { SpriteSheet = AltarOfferingSheet })
    {
        MainMenu = new AltarMainMenu(buildingId, town);
        MainMenu.ContextChanged += (_, view) => ShowContext(view);
        AltarTopBar.GodChanged += (_, god) => ShowContext(GodWorshipUnlocks(god));

        var middle = new CandideGrid
        {
            GridRow = 1,
            ColumnsProportions = { Proportion.Auto, Proportion.Fill },
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        middle.AddChild(MainMenu);
        middle.AddChild(_content);

        var layout = new CandideGrid
        {
            RowsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto },
            DefaultColumnProportion = Proportion.Fill,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        Dialogue.GridRow = 2;
        layout.AddChild(AltarTopBar);
        layout.AddChild(middle);
        layout.AddChild(Dialogue);
        SetChild(layout);

        // The offerings are picked as a click picks them: their view is given the altar's state.
        MainMenu.OptionOfferings.IsToggled = true;
    }

    /// <summary>
    /// The god picked on the top bar: its worship unlocks, each on its tier's row and in its column,
    /// bought with a click (WorshipUnlockHolder).
    /// </summary>
    private static CandideGrid GodWorshipUnlocks(GodData god)
    {
        var grid = new CandideGrid { Margin = new CandideThickness(8) };
        foreach (var unlock in WorshipUnlocksDataBase.GetWorshipUnlocksForGod(god.Id))
            grid.AddChild(new WorshipUnlockHolder(unlock, false) { GridRow = unlock.TierRow, GridColumn = unlock.UiColumn });
        return grid;
    }

    protected override void OnMount()
    {
        base.OnMount();
        WorshipManager.AcquiredWorshipUnlocksChanged += OnAcquiredWorshipUnlocksChanged;
    }

    protected override void OnDismount()
    {
        base.OnDismount();
        WorshipManager.AcquiredWorshipUnlocksChanged -= OnAcquiredWorshipUnlocksChanged;
    }

    /// <summary>
    /// An unlock bought opens those that follow it: the god's unlocks shown take their state again.
    /// </summary>
    private void OnAcquiredWorshipUnlocksChanged(string worshipUnlockId)
    {
        foreach (var holder in _content.ChildrenEnumerable.OfType<CandideGrid>().SelectMany(grid => grid.ChildrenEnumerable).OfType<WorshipUnlockHolder>())
            holder.UpdateState();
    }

    /// <summary>
    /// Shows the view the altar menu picked, on that view's background.
    /// </summary>
    private void ShowContext(CandideUiElement view)
    {
        // Shown again, a view would be dismounted and lose what its state fetched.
        if (view.Parent == _content)
            return;
        _content.ClearChildren();
        _content.AddChild(view);
        if (view is IAltarContext context)
            SpriteSheet = context.GetBackground;
    }

    /// <summary>
    /// Plays a god's reaction from a dialogue file: its node, in the given dialogue context.
    /// </summary>
    public void PlayDialogueReaction(Guid? dialogueContextId, string dialogueSubPath, string nodeName)
    {
        Dialogue.StartDialog(dialogueContextId, dialogueSubPath, nodeName);
    }
}
