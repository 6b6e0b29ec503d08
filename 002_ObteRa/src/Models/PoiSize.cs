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
}
