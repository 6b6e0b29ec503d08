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
    Talos
}
