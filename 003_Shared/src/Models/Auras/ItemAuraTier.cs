namespace Shared.Models.Auras;

/// <summary>
/// Quality tiers of item auras, ordered from worst to best.
/// </summary>
public enum ItemAuraTier
{
    VeryBad,
    Bad,
    Normal,
    Good,
    Great,
    Master
}
