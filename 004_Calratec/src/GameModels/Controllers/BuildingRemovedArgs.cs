/*
 * Event data for a removed building: its id plus its type, data and construction ids.
 */
using System;

namespace Calratec.GameModels.Controllers;

public struct BuildingRemovedArgs
{
    public required Guid RemovedBuildingId;
    public required string BuildingTypeId;
    public required string BuildingDataId;
    public required string ConstructionId;
}
