namespace ObteRa.Models.Dungeons;

/// <summary>
/// How many enemies of each role a dungeon room spawns.
/// </summary>
public struct EnemyCount
{
    public int MeleeAmount;
    public int RangedAmount;
    public int Special1Amount;
    public int Special2Amount;
    public int EliteAmount;
    public int BossAmount;
    public int SpawnerAmount;

    public static readonly EnemyCount Empty = new();
}
