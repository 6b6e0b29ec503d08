/*
 * An upgrade has an old and a new decoration id; both travel with the data and construction ids.
 */
using System;

namespace Calratec.GameModels.Controllers;

public struct DecorationUpgradedArgs
{
    public required Guid OldDecorationId;
    public required Guid NewDecorationId;
    public required string DecorationDataId;
    public required string ConstructionId;
}
