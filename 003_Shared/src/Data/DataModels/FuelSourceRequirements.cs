/*
 * Fuel source requirement holding only an Active switch.
 */
namespace Shared.Data.DataModels;

public struct FuelSourceRequirements
{
    public bool Active;
}
