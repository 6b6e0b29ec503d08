namespace Shared.Data;

/// <summary>
/// Raid ids with a "raid:" prefix.
/// </summary>
public static class RaidIds
{
    public const string Satyr = "raid:satyr";
    public const string GreySatyr = "raid:grey_satyr";
    public const string Potmen = "raid:potmen";
    public const string Rats = "raid:rats";
    public const string Tier1FallenRaid = "raid:fallen:1";
    /// <summary>
    /// The tier 2 raid uses the suffix ":3", not ":2".
    /// </summary>
    public const string Tier2FallenRaid = "raid:fallen:3"; //Honestly, who used raid:fallen:2? Seems to me like a fever dream
    public const string Gorgons = "raid:gorgons";
    public const string Cyclopelli = "raid:cyclopelli";
    public const string PyzifaxRaid = "raid:pyzifax";
}
