namespace DorleZa.Shared.Models;

public enum TransportNodeType
{
    Door,
    Worlddoor,
    Edgedoor
}

/// <summary>
/// Where a door leads: the map and the node there, the facing and the kind of door.
/// </summary>
public class TransportNodeData
{
    public string Name = "";
    public string TargetMapName = "";
    public string TargetNodeName = "";
    public int Direction;
    public TransportNodeType Type;
}

/// <summary>
/// A door of a world: its data and the box that enters it, in the world's 3D coordinates.
/// </summary>
public class TransportNode
{
    public TransportNodeData Data = new();
    public AxisAlignedBox Box;
}
