/*
 * Shows tooltip-style details for one citizen, looked up by id. Setting CitizenId clears the panel
 * and rebuilds it. A wild citizen is drawn once, while an active citizen is drawn and then kept
 * current through CitizenController.CitizensChanged. An id found only in the overview lookup
 * leaves the panel empty, and an id found nowhere logs a warning. The subscription is removed
 * before each rebuild and on close, so at most one handler from this window stays attached.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels.Controllers;
using DorleZa.Shared.Helpers;
using ObteRa.Models.Citizen;
using Shared.Models;
using Shared.Text;

namespace Calratec.CandideUI.Windows;

public class CitizenDisplayWindow : CandideWindow
{
    private readonly CandideVerticalStackPanel _panel;

    private Guid? _citizenId;
    public Guid? CitizenId
    {
        get => _citizenId;
        // Setting the same id returns early, so no rebuild or resubscription happens.
        set
        {
            if (_citizenId == value)
            {
                return;
            }
            _citizenId = value;
            CitizenIdChanged();
        }
    }

    public CitizenDisplayWindow(WindowGraphics graphics) : base(graphics)
    {
        _panel = new CandideVerticalStackPanel();
        SetChild(_panel);
    }

    private void CitizenIdChanged()
    {
        // Unsubscribing first stops handlers from piling up as ids change. Removing a handler that
        // is not attached has no effect.
        CitizenController.CitizensChanged -= CitizenController_CitizensChanged;
        _panel.ClearChildren();

        if (_citizenId == null)
        {
            return;
        }

        // Wild citizens are checked first. A match returns before subscribing, so their content is
        // not refreshed afterwards.
        if (GameModels.GameState.TryGetWildCitizen(_citizenId.Value, true, out var wildCitizen))
        {
            foreach (var child in CandideTooltipHelper.BuildWildCitizenTooltipContent(wildCitizen))
            {
                _panel.AddChild(child);
            }
            return;
        }
        
        if (GameModels.GameState.TryGetActiveCitizen(_citizenId.Value, out var citizen))
        {
            foreach (var child in CandideTooltipHelper.BuildActiveCitizenTooltipContent(citizen))
            {
                _panel.AddChild(child);
            }

            CitizenController.CitizensChanged += CitizenController_CitizensChanged;
        }
        else if (!GameModels.GameState.TryGetOverviewCitizen(_citizenId.Value, out _))
        {
            WarningHelper.Warning($"{nameof(DialogueWindow)}: Couldn't find citizen with ID {_citizenId.Value}");
        }
    }
    
    protected override void OnWindowClosed()
    {
        CitizenController.CitizensChanged -= CitizenController_CitizensChanged;
        base.OnWindowClosed();
    }

    /// <summary>
    /// Only events for the displayed id matter. A null citizen in the args closes the window;
    /// otherwise the panel is rebuilt from the new citizen data.
    /// </summary>
    private void CitizenController_CitizensChanged(GameStateActiveCitizensChangedArgs args)
    {
        if (args.Id == _citizenId)
        {
            if (args.Citizen == null)
            {
                Close();
                return;
            }

            _panel.ClearChildren();
                
            foreach (var child in CandideTooltipHelper.BuildActiveCitizenTooltipContent(args.Citizen))
            {
                _panel.AddChild(child);
            }
        }
    }
}
