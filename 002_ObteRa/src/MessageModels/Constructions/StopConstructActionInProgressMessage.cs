/*
 * Stops a construct action at a construction site.
 */
using System;

namespace ObteRa.MessageModels.Constructions;

public class StopConstructActionInProgressMessage
{
    public Guid ConstructionSiteId;
}
