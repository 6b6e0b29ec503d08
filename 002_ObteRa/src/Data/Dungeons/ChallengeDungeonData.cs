namespace ObteRa.Data.Dungeons;

/// <summary>
/// A challenge dungeon entry: its difficulty, the config key its layout and enemies come from,
/// and the loot table of its rewards.
/// </summary>
public class ChallengeDungeonData
{
    public required string Id;
    public required string ChallengeDungeonConfig;
    public int Difficulty;
    public DungeonType DungeonType;
    public string? LootTableId;
}
