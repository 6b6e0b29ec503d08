/*
 * A proximity window that hosts a TownOverviewControl for one town and keeps it up to date while
 * it is shown. On show it blocks player input, subscribes to town change events and asks
 * TownsService to fetch and listen to the town. Events and the response refresh the shared display
 * data and the control. On close it undoes each of these steps and tells the service to stop
 * listening.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.TownOverview.DisplayData;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using static Calratec.Input.PlayerControllerKeyBinds;
using Calratec.Multiplayer.Network;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using ObteRa.MessageModels.Towns;
using Shared.Text;
using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using Calratec.CandideUI.Helpers;

namespace Calratec.CandideUI.TownOverview;

public class TownOverviewWindow : ProximityWindow
{
    private readonly TownOverviewControl _control;
    /// <summary>
    /// Handle of the pending fetch request; cleared on response or error so that closing does not
    /// remove an already finished request.
    /// </summary>
    private GetResponseHandler? _getTownHandle;

    private TownOverviewDisplayData DisplayData { get; }

    public TownOverviewWindow(ClientTownModel townModel) : base(WindowGraphics.Standard)
    {
        DisplayData = new TownOverviewDisplayData(townModel);

        CandidePanel Panel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _control = new TownOverviewControl(DisplayData)
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 2
        };
        Panel.AddChild(_control);

        // The top-right exit button appears only without a controller; OnUiClosePressed covers
        // closing otherwise.
        if (!CandideUiSystem.ControllerEnabled)
        {
            Panel.AddChild(new CandideIconButton("ui:no", IconFlag.Large)
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new CandideThickness(0, 8, 8, 0),
                OnClickAction = Close,
                GetTooltipContent = () => [
                        new CandideTextLabel() {
                            StringId = nameof(StringDefinitions.Ui_Exit),
                        }
                    ],
            });
        }

        SetChild(Panel);
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
        // The string key must match the one removed in OnWindowClosed, or player input stays
        // blocked.
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Add("TownOverviewWindow");

        TownsController.TownsChanged += TownsControllerOnTownsChanged;
        _getTownHandle = TownsService.GetAndListenToTown(new GetAndListenToTownRequest
        {
            TownGuid = DisplayData.TownId
        }, OnResponse_GetTown, OnError, 3.0f);
    }

    /// <summary>
    /// Ignores changes to other towns and closes the window when its town is gone; otherwise it
    /// updates the shared display data and refreshes the control with it.
    /// </summary>
    private void TownsControllerOnTownsChanged(GameStateTownChangedArgs args)
    {
        if (DisplayData.TownId != args.TownId)
            return;

        if (args.Town == null)
        {
            Close();
            return;
        }

        DisplayData.Update(args);
        _control.OnTownsChanged(DisplayData);
    }

    private void OnError(byte obj) => _getTownHandle = null;

    private void OnResponse_GetTown(GetAndListenToTownResponse response)
    {
        _getTownHandle = null;
        TownsController.UpdateOverviewTown(response.Town);
        // Throws if the town is still missing from GameState after UpdateOverviewTown has run.
        if (!GameState.TryGetTown(response.Town.TownId, out var townModel))
            throw new IxbelioDevelopmentException("Unexpected missing town in GameState");

        _control.OnTownsChanged(DisplayData);
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Remove("TownOverviewWindow");
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        _getTownHandle?.Remove();
        _getTownHandle = null;
        TownsController.TownsChanged -= TownsControllerOnTownsChanged;

        TownsService.SendStopListeningToTown(new StopListeningToTownMessage()
        {
            TownId = DisplayData.TownId,
        });
    }

    /// <summary>
    /// Always reports the press as handled: the window closes unless the base class or the control
    /// has already handled it.
    /// </summary>
    public override bool OnUiClosePressed()
    {
        if (base.OnUiClosePressed()) return true;
        Close();
        return true;
    }
}
