/*
 * Fills the caller's set with the citizen ids held in the slots of the given buildings. The set is
 * cleared first, building ids missing from GameState.Buildings and empty slots are skipped, and a
 * citizen found twice is stored once.
 */
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using System;
using System.Collections.Generic;

namespace Calratec.Toolkit;

public static class TownHelper
{
    public static void GetAllCitizenIdsFromBuildingIds(IEnumerable<Guid> buildingIds, HashSet<Guid> outputHashSet)
    {
        outputHashSet.Clear();
        foreach (var buildingId in buildingIds)
        {
            if (!GameState.Buildings.TryGetValue(buildingId, out Building building))
            {
                continue;
            }

            foreach (var citizenSlot in building.CitizenSlots)
            {
                if (citizenSlot.CitizenId.HasValue)
                {
                    outputHashSet.Add(citizenSlot.CitizenId.Value);
                }
            }
        }
    }
}
