/*
 * Creates a construction site with a new id, a tile position and a size, for a construction id.
 */
using Microsoft.Xna.Framework;
using System;

namespace ObteRa.MessageModels.Constructions;

public class CreateConstructionSiteMessage
{
    public required Point TilePosition;
    public required int TileWidth;
    public required int TileHeight;
    public required string ConstructionId;
    public required Guid NewId;
    /// <summary>
    /// Required but nullable, so a caller must write null explicitly when there is no town.
    /// </summary>
    public required Guid? TownId;
}
