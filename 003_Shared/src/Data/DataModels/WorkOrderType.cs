namespace Shared.Data.DataModels;

/// <summary>
/// The order decides the stored numeric values, so reordering changes saved data.
/// </summary>
public enum WorkOrderType
{
    Item,
    Entity,
    Scripted,
    RewardUnlock,
    Resource,
    // The client's name for a recipe whose output is a reward, unlocked once.
    Unique = RewardUnlock,
    // A recipe whose output spawns an entity (doodad), named by its base data's id.
    DoodadSpawn = Entity,
    // The server's name for a recipe whose output is a reward.
    Reward = RewardUnlock,
    // The job window's name for a recipe that unlocks a reward, hidden once it is unlocked.
    Planner = RewardUnlock
}
