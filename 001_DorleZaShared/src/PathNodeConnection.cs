using System;

/// <summary>
/// Represents a connection between two path nodes.
/// </summary>
public class PathNodeConnection
{
    /// <summary>
    /// Holds ids matching PathNode.Id; nothing here orders or validates the pair.
    /// </summary>
    public Guid Node1Id { get; set; }  // The ID of the first node.
    public Guid Node2Id { get; set; }  // The ID of the second node.
}
