namespace Calratec.CandideUI;

/// <summary>
/// Localization keys that the interface names in more than one place.
/// </summary>
public static class LocalizationIds
{
    public const string GODS_WORSHIP = "Gods_Worship";
    public const string GODS_UNDISCOVERED = "Gods_Undiscovered";
    public const string GODS_SACRIFICE = "Gods_Sacrifice";
}
