namespace ObteRa.Models;

public enum PoiSize : byte
{
    /// <summary>
    /// Sizes are ordered, so comparing values compares size.
    /// </summary>
    Tiny,
    Small,
    Medium,
    Large,
    Giant,
    // The same value under the name that the client's debug view of the places uses.
    Huge = Giant,
}
