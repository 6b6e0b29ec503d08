using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Models.Buildings;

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
    /// <summary>
    /// Draws the nodes and their connections for debugging: a building's exterior nodes stand on
    /// the map from the building's top left tile, its interior nodes where the interior has them.
    /// </summary>
    public void DebugDrawNodes(bool exterior, BuildingInstanceModel building)
    {
        Vector2 offset = exterior ? (building.TileBounds.Location.ToVector2() * ServerGameState.Config.TileSize.ToVector2()) : Vector2.Zero;
        foreach (PathNode node in Nodes)
        {
            VisualDebug.Circle(node.Position.ToVector2() + offset, 4);
        }

        foreach (PathNodeConnection connection in Connections)
        {
            if (Nodes.Find(n => n.Id == connection.Node1Id) is { } first && Nodes.Find(n => n.Id == connection.Node2Id) is { } second)
            {
                VisualDebug.Line(first.Position.ToVector2() + offset, second.Position.ToVector2() + offset, Color.Yellow);
            }
        }
    }

    public bool TryGetNodeByIndex(int index, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PathNode? node)
    {
        node = Nodes.Find(n => n.Data.Index == index);
        return node != null;
    }
}
