namespace Shared.Models.Citizens;

/// <summary>
/// How a citizen died.
/// </summary>
public enum CitizenDeathType
{
    Default,
    Starvation,
    Sacrificed,
    // The same values under the names that the client uses.
    Unknown = Default
}
