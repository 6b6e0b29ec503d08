/*
 * Lays out efficiency and expertise side by side in one row of a 130-wide centred grid. Each is a
 * 60-wide StatDisplay pushed to its own edge. Values arrive through UpdateStats.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public class CitizenMinimalStatsGrid : CandideGrid
{
    private readonly StatDisplay _efficiencyLabel;
    private readonly StatDisplay _expertiseLabel;

    public CitizenMinimalStatsGrid()
    {
        HorizontalAlignment = HorizontalAlignment.Center;
        Width = 130;

        _efficiencyLabel = new ("Citizen_Efficiency", 2)
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Left,
            GridColumn = 0,
            GridRow = 0,
        };
        
        _expertiseLabel = new ("Citizen_Expertise")
        {
            Width = 60,
            HorizontalAlignment = HorizontalAlignment.Right,
            GridColumn = 1,
            GridRow = 0,
        };
        
        AddChild(_efficiencyLabel);
        AddChild(_expertiseLabel);
    }

    /// <summary>
    /// Both displays are handed the same dictionary; the grid itself keeps no reference to it.
    /// </summary>
    public void UpdateStats(Dictionary<String, Stat> stats)
    {
        _efficiencyLabel.SetStats(stats);
        _expertiseLabel.SetStats(stats);
    }
}
