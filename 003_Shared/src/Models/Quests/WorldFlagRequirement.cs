/*
 * A quest requirement that compares a named world flag's IntValue1 against a fixed target, using
 * the comparison chosen at construction; a flag missing from the args fails the requirement.
 */
using System;

namespace Shared.Models.Quests;

public class WorldFlagRequirement : IQuestRequirement
{
    private readonly string _flagName;
    private readonly int _targetFlagValue;
    private readonly WorldFlagRequirementStrategy _strategy;

    public WorldFlagRequirement(string flagName, int targetFlagValue, WorldFlagRequirementStrategy strategy)
    {
        _flagName = flagName;
        _targetFlagValue = targetFlagValue;
        _strategy = strategy;
    }

    public bool RequirementsMet(QuestRequirementsMetArgs args)
    {
        if (!args.WorldFlags.TryGetValue(_flagName, out var relationshipFlag))
        {
            return false;
        }

        // The flag value is on the left side: with LargerThan and a target of 3, a flag value of 4
        // passes and 3 fails. A strategy value not listed here throws ArgumentOutOfRangeException.
        return _strategy switch
        {
            WorldFlagRequirementStrategy.Equals => relationshipFlag.IntValue1 == _targetFlagValue,
            WorldFlagRequirementStrategy.LargerOrEqual => relationshipFlag.IntValue1 >= _targetFlagValue,
            WorldFlagRequirementStrategy.LargerThan => relationshipFlag.IntValue1 > _targetFlagValue,
            WorldFlagRequirementStrategy.LessOrEqual => relationshipFlag.IntValue1 <= _targetFlagValue,
            WorldFlagRequirementStrategy.LessThan => relationshipFlag.IntValue1 < _targetFlagValue,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
