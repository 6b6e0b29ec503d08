/*
 * Wraps a shared TownModel so the client can look up the town's buildings through GameState.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.GameModels.Models.Constructions;
using ObteRa.Models.Town;

namespace Calratec.GameModels.Models;

public class ClientTownModel
{
    public TownModel Model;

    public ClientTownModel(TownModel model)
    {
        Model = model;
    }

    /// <summary>
    /// Scans BuildingIds in order and returns the first resolvable building whose type id is
    /// "trading_post". Ids that GameState cannot resolve are skipped.
    /// </summary>
    public bool TryFindTradingPost([MaybeNullWhen(false)] out Building tradingPostBuilding)
    {
        foreach (var buildingId in Model.BuildingIds)
        {
            if (GameState.TryGetBuilding(buildingId, out var building) && building.Model.BuildingTypeId == "trading_post")
            {
                tradingPostBuilding = building;
                return true;
            }
        }

        tradingPostBuilding = null;
        return false;
    }
}
