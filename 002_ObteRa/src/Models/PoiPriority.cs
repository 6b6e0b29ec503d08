namespace ObteRa.Models;

public enum PoiPriority : byte
{
    None,
    /// <summary>
    /// AtLeastOne asks for at least one instance of the poi; One asks for exactly one.
    /// </summary>
    AtLeastOne,
    One,
}
