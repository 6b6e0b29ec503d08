/*
 * Holds only the radius of a food dispenser.
 */
namespace Shared.Models.Construction;

public struct FoodDispenser
{
    public float Radius;
}
