/*
 * Holds a water dispenser's radius and its integer amount of available water.
 */
namespace Shared.Models.Construction;

public struct WaterDispenser
{
    public float Radius;
    public int AvailableWater;
}
