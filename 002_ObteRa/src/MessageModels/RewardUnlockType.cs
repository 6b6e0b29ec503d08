namespace ObteRa.MessageModels;

/// <summary>
/// Kind of unlock a reward grants once it is applied.
/// </summary>
public enum RewardUnlockType
{
    BuildingUniversity,

    /// <summary>
    /// Used by Bothered Wizard Side Quest
    /// </summary>
    WorldQuest,
    UnlockSpell,
    Worship,

    // The kinds under the names that the client's reward notes use, and the two it adds.
    University = BuildingUniversity, Spell = UnlockSpell, Skill, TownBuildLicense,
}
