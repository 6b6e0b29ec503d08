/*
 * Required id, data id and construction id of a removed decoration.
 */
using System;

namespace Calratec.GameModels.Controllers;

public struct DecorationRemovedArgs
{
    public required Guid DecorationId;
    public required string DecorationDataId;
    public required string ConstructionId;
}
