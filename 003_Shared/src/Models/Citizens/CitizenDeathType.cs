namespace Shared.Models.Citizens;

/// <summary>
/// How a citizen died.
/// </summary>
public enum CitizenDeathType
{
    Default,
    Starvation,
    Sacrificed
}
