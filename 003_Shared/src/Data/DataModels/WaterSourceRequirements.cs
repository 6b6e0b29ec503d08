/*
 * Water source requirement holding a single float Flow.
 */
namespace Shared.Data.DataModels;

public struct WaterSourceRequirements
{
    public float Flow;
}
