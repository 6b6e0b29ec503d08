/*
 * Holds a radius and a building type id for a proximity rule.
 */
namespace Shared.Models.Buildings;

public struct BuildingProximityFunctionality
{
    public float Radius;
    public string BuildingTypeId;
}
