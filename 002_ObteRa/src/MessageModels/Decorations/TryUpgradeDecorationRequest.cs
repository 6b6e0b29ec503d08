/*
 * Request to upgrade a decoration to a construction, naming the source of the resources. The
 * response has no fields.
 */
using System;

namespace ObteRa.MessageModels.Decorations;

public class TryUpgradeDecorationRequest
{
    public required Guid DecorationId;
    public required string ConstructionId;
    public required Guid ResourcesSourceId;
}

public class TryUpgradeDecorationResponse
{
}
