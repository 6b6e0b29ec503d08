namespace ObteRa.Data.Dungeons;

/// <summary>
/// Entity base ids of the light props of one dungeon style; a null id spawns nothing at its spots.
/// </summary>
public class PropsBaseConfig
{
    public required string Id;
    public Guid? TorchBaseId;
    public Guid? GroundLightBaseId;
}
