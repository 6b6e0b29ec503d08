/*
 * Shows six citizen stats in a 130-wide centred grid of three rows and two columns: happiness and
 * food cost, then efficiency and expertise, then experience gain and loyalty gain. Each cell is a
 * 60-wide StatDisplay, aligned left in column 0 and right in column 1, so each pair sits at the
 * grid's outer edges. UpdateStats passes one stats dictionary to all six.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public class CitizenStatsGrid : CandideGrid
{
    private readonly StatDisplay _happinessLabel;
    private readonly StatDisplay _foodConsumptionLabel;

    private readonly StatDisplay _efficiencyLabel;
    private readonly StatDisplay _expertiseLabel;

    private readonly StatDisplay _experienceGainLabel;
    private readonly StatDisplay _loyaltyGainLabel;

    public CitizenStatsGrid()
    {
        HorizontalAlignment = HorizontalAlignment.Center;
        Width = 130;
        
        _happinessLabel = new ("Citizen_Happiness")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Left,
            GridColumn = 0,
            GridRow = 0,
        };
        
        _foodConsumptionLabel = new ("Citizen_FoodCost")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Right,
            GridColumn = 1,
            GridRow = 0,
        };
        
        // Efficiency is the only display built with the extra constructor argument 2, the same as
        // in CitizenMinimalStatsGrid.
        _efficiencyLabel = new ("Citizen_Efficiency", 2)
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Left,
            GridColumn = 0,
            GridRow = 1,
        };
        
        _expertiseLabel = new ("Citizen_Expertise")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Right,
            GridColumn = 1,
            GridRow = 1,
        };
        
        _experienceGainLabel = new ("Citizen_ExperienceGain")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Left,
            GridColumn = 0,
            GridRow = 2,
        };
        
        _loyaltyGainLabel = new ("Citizen_LoyaltyGain")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Right,
            GridColumn = 1,
            GridRow = 2,
        };
        
        AddChild(_happinessLabel);
        AddChild(_foodConsumptionLabel);
        
        AddChild(_efficiencyLabel);
        AddChild(_expertiseLabel);
        
        AddChild(_experienceGainLabel);
        AddChild(_loyaltyGainLabel);
    }

    /// <summary>
    /// All six labels are refreshed from the same dictionary in one call, so a caller cannot update
    /// only some of the stats through this grid.
    /// </summary>
    public void UpdateStats(Dictionary<String, Stat> stats)
    {
        _happinessLabel.SetStats(stats);
        _foodConsumptionLabel.SetStats(stats);
        _efficiencyLabel.SetStats(stats);
        _expertiseLabel.SetStats(stats);
        _experienceGainLabel.SetStats(stats);
        _loyaltyGainLabel.SetStats(stats);
    }
}
