using ObteRa.PathFinding;

namespace ObteRa.World;

/// <summary>
/// A map as the server knows it: the map itself, the entities it places, and its path nodes once
/// they were put together.
/// </summary>
public class ServerWorldData(DorleZa.Shared.Models.World data)
{
    public readonly DorleZa.Shared.Models.World Data = data;
    public List<ServerEntitySpawnData> EntitySpawnData = new();
    public PathNodeHandler? PathNodeHandler;
}

/// <summary>
/// An entity that a map places: which one, where and how it faces, with its parameters. UniqueId
/// tells the entities of one map apart.
/// </summary>
public class ServerEntitySpawnData
{
    public ushort UniqueId;
    public Guid BaseId;
    public Vector3 Position;
    public float Direction;
    public int? FrameOverride;
    public Dictionary<string, string>? Parameters;
}
