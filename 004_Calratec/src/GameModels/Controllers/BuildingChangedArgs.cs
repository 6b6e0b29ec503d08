/*
 * Event data carrying only the required id of the changed building.
 */
using System;

namespace Calratec.GameModels.Controllers;

public struct BuildingChangedArgs
{
    public required Guid BuildingId;
}
