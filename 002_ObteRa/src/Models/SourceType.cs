namespace ObteRa.Models;

public enum SourceType
{
    /// <summary>
    /// Kind of source a building draws on: water or fuel.
    /// </summary>
    WaterSource,
    FuelSource,
    // The same value under the name that the client uses.
    Fuel = FuelSource,
}
