namespace ObteRa.Data.Dungeons;

/// <summary>
/// Entity base ids per combat role; a role left null spawns nothing at its spots.
/// </summary>
public class EnemiesBaseConfig
{
    public required string Id;
    public Guid? MeleeEntityBaseId;
    public Guid? RangedEntityBaseId;
    public Guid? Special1EntityBaseId;
    public Guid? Special2EntityBaseId;
    public Guid? EliteEntityBaseId;
    public Guid? BossEntityBaseId;
    public Guid? SpawnerEntityBaseId;
}
