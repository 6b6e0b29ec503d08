namespace ObteRa.Data.Dungeons;

/// <summary>
/// A hand-built dungeon: one room layout with its difficulty and loot table.
/// </summary>
public class HandcraftedDungeonData
{
    public required string Id;
    public int Difficulty;
    public string? LootTableId;
    public string DungeonRoomId = "";
    public string? DisplayName;
}
