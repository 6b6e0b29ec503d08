namespace ObteRa.Data.Dungeons;

/// <summary>
/// Names the base configs of a challenge dungeon and the rooms it is built from.
/// </summary>
public class ChallengeDungeonConfig
{
    public required string Id;
    public string EnemyBaseConfig = "";
    public string DestructablesBaseConfig = "";
    public string PropsBaseConfig = "";
    public string EntranceRoomDataId = "";
    public List<EnemyRoomConfig> EnemyRoomConfigs = [];
    public List<string> FinalRoomDataIds = [];

    public class EnemyRoomConfig
    {
        public required string RoomId;
    }
}
