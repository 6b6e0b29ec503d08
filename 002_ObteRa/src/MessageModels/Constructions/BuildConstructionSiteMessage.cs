/*
 * Asks for the construction site with the given id to be built.
 */
using System;

namespace ObteRa.MessageModels.Constructions;

public class BuildConstructionSiteMessage
{
    public Guid ConstructionSiteId;
}
