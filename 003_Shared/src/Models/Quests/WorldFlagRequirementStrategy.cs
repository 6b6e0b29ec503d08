/*
 * Comparison kinds: equal, larger or equal, larger, less or equal, less.
 */
namespace Shared.Models.Quests;

public enum WorldFlagRequirementStrategy
{
    Equals,
    LargerOrEqual,
    LargerThan,
    LessOrEqual,
    LessThan,
}
