namespace DorleZa.Shared.Triangulator;

/// <summary>
/// Represents the winding order
/// </summary>
public enum WindingOrder
{
    /// <summary>
    /// Clockwise
    /// </summary>
    Clockwise = 0,
    /// <summary>
    /// Counter clockwise
    /// </summary>
    CounterClockwise = 1
}
