namespace ObteRa.Data.Dungeons;

/// <summary>
/// Entity base ids of the breakable objects of one theme; a null id spawns nothing at its spots.
/// </summary>
public class DestructablesBaseConfig
{
    public required string Id;
    public Guid? PotBaseId;
    public Guid? BarrelBaseId;
    public Guid? CratesBaseId;
    public Guid? Special1PotBaseId;
    public Guid? Special2PotBaseId;
}
