/*
 * Event data for an upgraded building: its id plus type, data and construction ids, all required.
 */
using System;

namespace Calratec.GameModels.Controllers;

public struct BuildingUpgradedArgs
{
    public required Guid BuildingId;
    public required string BuildingTypeId;
    public required string BuildingDataId;
    public required string ConstructionId;
}
