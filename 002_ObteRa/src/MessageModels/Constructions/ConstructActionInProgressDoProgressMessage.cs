/*
 * Reports progress on a construct action that is under way at a site.
 */
using System;

namespace ObteRa.MessageModels.Constructions;

public class ConstructActionInProgressDoProgressMessage
{
    public Guid ConstructionSiteId;
    public float Progress;
}
