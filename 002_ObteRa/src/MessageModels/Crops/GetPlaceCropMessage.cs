/*
 * Request to plant a crop from an item at a tile. The response gives the remaining stack count.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Crops;

public class GetPlaceCropRequest
{
    public Point TilePosition;
    public Guid ItemInstanceId;
}

public class GetPlaceCropResponse
{
    public int StackCountRemaining;
}
