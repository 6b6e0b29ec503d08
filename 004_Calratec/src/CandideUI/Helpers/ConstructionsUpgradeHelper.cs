/*
 * Appends to a caller-supplied list the upgrade constructions that can be applied to a given
 * construction and whose recipe id is in GameState.ConstructionRecipes. The construction is looked
 * up by id. Buildings and decorations query their upgrades through their SpawnedId. Upgrades,
 * foundations, floors and walls add nothing. The list is never cleared here, so resetting it
 * between calls is up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.GameModels;
using Shared.Models.Construction;

namespace Calratec.CandideUI.Helpers;

public static class ConstructionsUpgradeHelper
{
    public static void GetAvailableUpgradesForConstruction(List<ConstructionModel> list, string constructionId)
    {
        var construction = Shared.Data.ConstructionDataBase.GetConstructionOrNull(constructionId);
        // An unknown id leaves the list untouched instead of throwing.
        if (construction == null)
        {
            return;
        }

        switch (construction.Type)
        {
            case ConstructionType.Building:
                // Without a spawned id there is nothing to look upgrades up by, so the method
                // returns with no additions.
                if (construction.SpawnedId == null)
                    return;
                foreach (var upgrade in Shared.Data.ConstructionDataBase.GetUpgradesForBuilding(construction.SpawnedId))
                {
                    if (GameState.ConstructionRecipes.Contains(upgrade.Id))
                        list.Add(upgrade);
                }
                break;
            case ConstructionType.Decoration:
                if (construction.SpawnedId == null)
                    return;
                foreach (var upgrade in Shared.Data.ConstructionDataBase.GetUpgradesForDecoration(construction.SpawnedId))
                {
                    if (GameState.ConstructionRecipes.Contains(upgrade.Id))
                        list.Add(upgrade);
                }
                break;

            case ConstructionType.Upgrade:
            case ConstructionType.Foundation:
            case ConstructionType.Floor:
            case ConstructionType.Wall:
                break;
            default:
                // Any enum value not listed above throws, so a new ConstructionType needs its own
                // case here.
                throw new ArgumentOutOfRangeException();
        }
    }
}
