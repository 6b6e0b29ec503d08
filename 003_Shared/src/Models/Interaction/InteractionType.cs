namespace Shared.Models.Interaction;

/// <summary>
/// Kinds of interaction a player can have with an entity or tile.
/// </summary>
public enum InteractionType
{
    Entity,
    ConstructionSite,
    Crop,
    FillBucket,
    EntityGrab,
    Gravestone,
    Repair,
    EmptyBucket,
    Pickup
}
