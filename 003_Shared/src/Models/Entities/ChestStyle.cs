namespace Shared.Models.Entities;

/// <summary>
/// Visual styles for chests, mostly one per biome or boss.
/// </summary>
public enum ChestStyle
{
    Dungeon,
    Furniture,
    Plains,
    Desert,
    Volcano,
    Building,
    Cyclops,
    Medusa,
    Owl,
    Phoenix,
    Pyzifax,
    Talos,
    // The same values under the names that the client uses.
    Castle = Dungeon,
    GoldRwone = Desert,
    Generic = Furniture,
    Siceno = Plains,
    Reekon = Volcano,
    People = Building,
    Satyr = Pyzifax,
    // Values that only the client tells apart.
    None = 13,
    // The same value under the name that the server uses.
    NoSpecialBehaviors = None
}
