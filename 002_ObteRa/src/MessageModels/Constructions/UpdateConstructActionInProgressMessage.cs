/*
 * Updates the progress of a construct action at a site.
 */
using System;

namespace ObteRa.MessageModels.Constructions;

public class UpdateConstructActionInProgressMessage
{
    public Guid ConstructionSiteId;
    public float Progress;
}
