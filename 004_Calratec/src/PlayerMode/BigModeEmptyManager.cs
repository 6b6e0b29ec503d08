/*
 * Sub-mode that BigModeManager uses for SubMode.None: it shows a ConstructionModeSelectionWindow
 * on its own desktop and keeps that window fed with ConstructionContext state. OnEntering
 * subscribes to the three ConstructionContext update events, builds a new window and pushes the
 * current state once. After that, each event pushes the same three values again. OnLeaving closes
 * the desktop and unsubscribes, and pressing UiClose leaves through Exit, which hands control back
 * to BigModeManager.Exit.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.ConstructionsUi;
using Calratec.CandideUI.Components;
using Calratec.Input;
using Calratec.PlayerMode.Furniture;
using Calratec.PlayerMode.Construction;
using Calratec.Scene;
using Calratec.UserSettings;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode;

public class BigModeEmptyManager : AbstractModeManager
{
    public static readonly BigModeEmptyManager Instance = new();

    public override CandideDesktop CandideDesktop { get; set; } = new();
    /// <summary>
    /// Replaced by a new window on every OnEntering, so the event handlers always read the window
    /// created last.
    /// </summary>
    private ConstructionModeSelectionWindow _townWindow;

    public override void OnEntering()
    {
        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
        CandideExtendedInteractionsHandler.ResetDraggedContent();

        // Removing each handler before adding it keeps exactly one subscription per event, even
        // when OnEntering runs again without OnLeaving. That happens when BigModeManager re-enters
        // the same sub-mode.
        ConstructionContext.StateUpdated_Town -= OnUpdate_Town;
        ConstructionContext.StateUpdated_AvailableResources -= OnUpdate_AvailableResources;
        ConstructionContext.StateUpdated_LogisticsTent -= OnUpdate_LogisticsTent;
        ConstructionContext.StateUpdated_Town += OnUpdate_Town;
        ConstructionContext.StateUpdated_AvailableResources += OnUpdate_AvailableResources;
        ConstructionContext.StateUpdated_LogisticsTent += OnUpdate_LogisticsTent;

        CandideDesktop.CloseAll();
        _townWindow = new ConstructionModeSelectionWindow();
        _townWindow.Show(CandideDesktop);
        CandideUiSystem.SetDesktop(CandideDesktop);

        // Called directly with a null sender so the new window shows the current state at once
        // instead of waiting for the next event.
        OnUpdate_Town(null, EventArgs.Empty);
        OnUpdate_AvailableResources(null, EventArgs.Empty);
        OnUpdate_LogisticsTent(null, EventArgs.Empty);
    }

    /// <summary>
    /// All three handlers push the full set of resources, town display data and tent id, so any one
    /// event refreshes the whole window. Updates are skipped while the window is hidden.
    /// </summary>
    private void OnUpdate_LogisticsTent(object sender, EventArgs e)
    {
        if (_townWindow.Visible)
        {
            _townWindow?.SetState(ConstructionContext.State.AvailableResources,
                ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
        }
    }

    private void OnUpdate_AvailableResources(object sender, EventArgs e)
    {
        if (_townWindow.Visible)
        {
            _townWindow?.SetState(ConstructionContext.State.AvailableResources,
                ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
        }
    }

    private void OnUpdate_Town(object sender, EventArgs e)
    {
        if (_townWindow.Visible)
        {
            _townWindow?.SetState(ConstructionContext.State.AvailableResources,
                ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
        }
    }

    public void Exit()
    {
        CandideUiSystem.SetDesktop(null);

        BigModeManager.Instance.Exit();
    }

    public override void Update(GameTime gameTime)
    {
        if (Keybinds.UiClose.Pressed())
        {
            // UiClose leaves this mode only when no modal window is open on this desktop and no
            // element holds input focus.
            if (!CandideUI.Windows.CandideModalWindow.ModalAlreadyExists(CandideDesktop) &&
                CandideUiSystem.InputFocusableElement == null)
            {
                Exit();
                return;
            }
        }
    }

    public override void OnLeaving()
    {
        CandideDesktop.CloseAll();

        ConstructionContext.StateUpdated_Town -= OnUpdate_Town;
        ConstructionContext.StateUpdated_AvailableResources -= OnUpdate_AvailableResources;
        ConstructionContext.StateUpdated_LogisticsTent -= OnUpdate_LogisticsTent;
    }
}
