/*
 * Holds the saved state of one construction site: its tile rectangle, construction id, world,
 * optional town, and stored progress starting at zero.
 */
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using System;

namespace ObteRa.Models;

public class ConstructionSiteModel
{
    public Guid Id;
    public Rectangle TileBounds;
    public required string ConstructionId;
    public Guid WorldId;
    public float StoredProgress = 0;
    public Guid? TownId;

    [Unmanaged]
    public int LeafId;
}
