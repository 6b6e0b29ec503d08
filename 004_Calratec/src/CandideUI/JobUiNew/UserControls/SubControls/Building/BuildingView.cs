/*
 * Shows a building as a framed portrait with its level in Roman numerals in the lower-right
 * corner, and a biome icon underneath whose tooltip names the biome. Callers build a
 * BuildingViewDisplayState from a building id, which reads the building's data from GameState
 * once, and pass it to SetState. OnStateUpdated refreshes the controls only when the new state has
 * a building. A waiting state leaves the last values on screen.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls.Building;

using System;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using ObteRa.Database;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Buildings;
using Shared.Text;

public class BuildingView : CandideVerticalStackPanel
{
    /// <summary>
    /// The last state passed to SetState. It is kept so OnStateUpdated can compare the old state
    /// with the new one.
    /// </summary>
    private BuildingViewDisplayState _state;

    private readonly PortraitView _buildingPortrait;
    private readonly RomanNumeral _levelLabel;
    private readonly CandideIcon _biomeIcon;
    private readonly CandideHolderBase _biomeHolder;
    
    public BuildingView() : base()
    {
        // Begins in the waiting state. A null id skips the GameState lookup, so no building is
        // needed to build the view.
        _state = new(null);;

        DefaultColumnProportion = Proportion.Fill;

        var buildingPortraitPanel = new CandidePanel
        {
            Height = 80,
            HorizontalAlignment = HorizontalAlignment.Center
        };

        _buildingPortrait = new PortraitView(IconFlag.Large)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        buildingPortraitPanel.AddChild(_buildingPortrait);
        
        // The numeral is a child of the portrait, so its right and bottom alignment and negative
        // padding place it at the portrait's lower-right corner.
        _levelLabel = new RomanNumeral(RomanNumeralVariant.Small)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Number = 1,
            Padding = new CandideThickness(0, 0, -5, -5)
        };
        _buildingPortrait.AddChild(_levelLabel);
        
        _biomeHolder = new CandideHolderBase
        {
            Padding = new CandideThickness(2, 2, 2, 3),
           HorizontalAlignment = HorizontalAlignment.Center,
        };
        
        _biomeIcon = new CandideIcon(IconFlag.Medium) { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center};
        _biomeHolder.SetChild(_biomeIcon);

        AddChild(buildingPortraitPanel);
        AddChild(_biomeHolder);
    }

    /// <summary>
    /// The old state must reach OnStateUpdated before _state is overwritten, because the update
    /// reads both states.
    /// </summary>
    public void SetState(BuildingViewDisplayState state)
    {
        OnStateUpdated(_state, state);
        _state = state;
    }

    private void OnStateUpdated(BuildingViewDisplayState oldState, BuildingViewDisplayState newState)
    {
        if(oldState.WaitingForBuilding == false && newState.WaitingForBuilding == true) return;
        // A waiting state has no icon and no biome, so the controls keep showing whatever was set
        // last rather than being blanked.
        if(newState.WaitingForBuilding) return;
            
        _buildingPortrait.Icon = newState.IconId;
        _levelLabel.Number = newState.Level;
        
        // The biome is looked up again on every update. The tooltip lambda below captures this
        // lookup result, so hovering shows the name resolved at update time.
        var biomeData = BiomeCategoryDataBase.GetBiomeCategoryOrMissing(newState.BiomeCategoryId);
        _biomeIcon.Icon = biomeData.IconId;
        _biomeHolder.GetTooltipContent = () =>
            [
                new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString("Buildings_BuildingBiome", biomeData.Name.GetTranslation()),
                    Wrap = true,
                },
            ];
    }
    
    public void SetEnabled(bool enabled)
    {
        if (enabled)
        {
            Enabled = true;
            Visible = true;
            return;
        }

        Enabled = false;
        Visible = false;
        // Hiding also swaps in a waiting state, so the next enabled SetState is compared against a
        // state with no building.
        SetState(new BuildingViewDisplayState(null));
    }
}

/// <summary>
/// An immutable snapshot of what BuildingView shows, taken from GameState when it is constructed.
/// </summary>
public class BuildingViewDisplayState
{
    public readonly bool WaitingForBuilding;
    public readonly int Level;
    public readonly string IconId;
    public readonly string Name;
    public readonly string BiomeCategoryId;
    
    public BuildingViewDisplayState(Guid? buildingId)
    {
        // A null id or an unknown building gives a waiting state with empty strings, Level 0 and a
        // null IconId.
        if (buildingId == null || !GameState.TryGetBuilding(buildingId, out var building))
        {
            WaitingForBuilding = true;
            Name = "";
            BiomeCategoryId = "";
            return;
        }
        WaitingForBuilding = false;

        var buildingData = BuildingDataBase.GetBuildingOrMissing(building.Model.BuildingDataId);
        var buildingType = BuildingTypeDataBase.GetBuildingTypeOrMissing(building.Model.BuildingTypeId);
        var construction = ConstructionDataBase.GetConstructionOrMissing(building.Model.ConstructionId);
        
        Level = construction.UpgradeLevel + 1;
        IconId = buildingData.IconId;
        Name = buildingType.Name.GetTranslation();
        BiomeCategoryId = building.Model.BiomeCategory;

    }
}
