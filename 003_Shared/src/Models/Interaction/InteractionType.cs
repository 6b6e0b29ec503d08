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
    // The same kinds under the names that the client uses (an interaction's entity is read under
    // Pickup: Interaction.GetEntity).
    Pickup = Entity,
    Container = FillBucket,
    BucketTarget = FillBucket,
    WaterBucket = FillBucket,
    ThrowContainer = EmptyBucket,
    Interact = Entity,
    Use = Entity,
    OpenChest = Entity,
    Examine = Entity,
    Sit = Entity,
    Rotation = Entity,
    Damage = Entity,
    Attach = EntityGrab,
    // Kinds that the client tells apart.
    Fake = 9,
    Switch = 10,
    PLACE_BLUEPRINT = 11,
    CRAFTING_STATION = 12,
    SHOP = 13,
    CORPSE = 14,
    LANDFILL_CHEST = 15,
    BLUEPRINT_SHRINE = 16,
    BLACKSMITH = 17,
    SHIP_RESOURCE_CHEST = 18
}
