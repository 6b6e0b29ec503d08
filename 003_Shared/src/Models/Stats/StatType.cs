/*
 * Kind of stat to create: entity, citizen or world.
 */
namespace Shared.Models.Stats;

public enum StatType
{
    Entity,
    Citizen,
    World,
}
