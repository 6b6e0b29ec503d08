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
}
