/*
 * Removes one construction site by id, or several sites in a single message.
 */
using System;
using System.Collections.Generic;

namespace ObteRa.MessageModels.Constructions;

public class RemoveConstructionSiteMessage
{
    public Guid Id;
}
public class RemoveConstructionSitesMessage
{
    public required List<Guid> ConstructionSiteIds;
}
