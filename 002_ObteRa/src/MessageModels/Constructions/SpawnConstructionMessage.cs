/*
 * Spawns a construction at a tile in a world, or spawns an entity construction within tile bounds.
 * TileBounds is not required, so if unset it defaults to an all-zero rectangle.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Constructions;

public class SpawnConstructionMessage
{
    public required string ConstructionId;
    public required Point TilePosition;
    public required Guid WorldId;
}

public class SpawnEntityConstructionMessage
{
    public required string ConstructionId;
    public Rectangle TileBounds;
}
