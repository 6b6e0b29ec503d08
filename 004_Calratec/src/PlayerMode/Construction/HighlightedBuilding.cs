/*
 * Describes the construction currently highlighted, either a building or a decoration, together
 * with its construction data, icon and upgrade options. Each Set overload clears the old contents,
 * then fills these from the databases. DrawInWorldUi outlines the tiles the construction covers.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Helpers;
using Calratec.Database;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction;

public class HighlightedBuilding
{
    /// <summary>
    /// ConstructionsUpgradeHelper fills AvailableUpgrades, and the database fills AllUpgrades with
    /// every listed upgrade. SetEmpty clears both.
    /// </summary>
    public readonly List<ConstructionModel> AvailableUpgrades = new List<ConstructionModel>();
    public readonly List<ConstructionModel> AllUpgrades = new List<ConstructionModel>();
    public Building Building;
    public Decoration Decoration;
    public ConstructionModel Construction;
    public IconData IconData;

    public bool IsNull() => Building == null && Decoration == null;

    public System.Guid? TownId;
    /// <summary>
    /// True when a town id was given and the building belongs to another town. Drawing is skipped
    /// while it is set.
    /// </summary>
    public bool FaultyBuildingTownId;
    /// <summary>
    /// Returns early when the same building id is already held, so calling it again on one instance
    /// does not refresh the lists. A missing construction or icon falls back to the databases'
    /// missing entries.
    /// </summary>
    public void Set(Building building, System.Guid? townId)
    {
        if(Building?.Model.Id == building.Model.Id){ return; }

        SetEmpty();

        Building = building;
        Construction = ConstructionDataBase.GetConstructionOrMissing(Building.Model.ConstructionId);
        IconData = IconDataBase.GetIconOrMissing(Construction.IconId);

        ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(AvailableUpgrades, Building.Model.ConstructionId);
        foreach (var upgradeConstruction in ConstructionDataBase.GetUpgradesForBuilding(building.Model.BuildingDataId))
        {
            AllUpgrades.Add(upgradeConstruction);
        }

        TownId = townId;

        if (townId.HasValue)
        {
            if (Building.Model.TownId != townId.Value)
            {
                FaultyBuildingTownId = true;
            }
        }
    }

    /// <summary>
    /// Works like the building overload but has no town check, so FaultyBuildingTownId stays false.
    /// </summary>
    public void Set(Decoration decoration, System.Guid? townId)
    {
        if (Decoration?.Model.Id == decoration.Model.Id)
        {
            return;
        }
        
        SetEmpty();
        
        Decoration = decoration;
        Construction = ConstructionDataBase.GetConstructionOrMissing(decoration.Model.ConstructionId);
        IconData = IconDataBase.GetIconOrMissing(Construction.IconId);
        
        ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(AvailableUpgrades, decoration.Model.ConstructionId);
        foreach (var upgradeConstruction in ConstructionDataBase.GetUpgradesForDecoration(decoration.Model.DecorationId))
        {
            AllUpgrades.Add(upgradeConstruction);
        }
        
        TownId = townId;
    }

    /// <summary>
    /// Draws highlight frame 1 once per tile at 0.65 alpha. For example, bounds 3 wide and 2 high
    /// at (10, 4) give six draws over tiles 10 to 12 by 4 to 5, each scaled by TileSize.
    /// </summary>
    public void DrawInWorldUi(SpriteBatch batch)
    {
        if (IsNull() || FaultyBuildingTownId) { return;  }

        var tileBounds = Building != null ? Building.Model.TileBounds : Decoration.Model.TileBounds;

        for (int x = 0; x < tileBounds.Width; x++)
        {
            for (int y = 0; y < tileBounds.Height; y++)
            {
                int frame = 1;
                ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(batch, (tileBounds.Location.ToVector2() + new Microsoft.Xna.Framework.Vector2(x, y)) * SharedGlobals.TileSize, frame, new Microsoft.Xna.Framework.Color(Microsoft.Xna.Framework.Color.White, 0.65f), 1f, 1f, 1f);
            }
        }
    }

    public void SetEmpty()
    {
        Building = null;
        Decoration = null;
        FaultyBuildingTownId = false;
        
        AvailableUpgrades.Clear();
        AllUpgrades.Clear();
    }
}
