namespace ObteRa.PathFinding;

/// <summary>
/// The path nodes of a map and the connections between them, by which creatures patrol and
/// citizens find their way.
/// </summary>
public class PathNodeHandler(List<PathNode> nodes, List<PathNodeConnection> connections)
{
    public readonly List<PathNode> Nodes = nodes;
    public readonly List<PathNodeConnection> Connections = connections;

    /// <summary>
    /// The node that carries the index (its place in a patrol route).
    /// </summary>
    public bool TryGetNodeByIndex(int index, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PathNode? node)
    {
        node = Nodes.Find(n => n.Data.Index == index);
        return node != null;
    }
}
