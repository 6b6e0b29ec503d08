/*
 * Request to place a construction from an item instance at a tile for an entity. The response
 * gives the item's remaining stack count.
 */
using System;
using ObteRa.Entities;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Constructions;

public class GetPlaceConstructionRequest
{
    public Point TilePosition;
    public Guid ItemInstanceId;
    public Guid EntityId;
}

public class GetPlaceConstructionResponse
{
    public int StackCountRemaining;
}
