/*
 * Describes a path node: PathNodeData holds its name, flags, direction, index and patrol stop-time
 * range, while PathNode pairs that data with a Guid, a world position, a screen pixel position and
 * a selection flag.
 */
using Microsoft.Xna.Framework;

using System;


using DorleZa.Shared.Models;

using CommunityToolkit.Mvvm.ComponentModel;

public class PathNodeData : ObservableObject
{
    public string Name = "";
    public PathNodeFlags Flags;
    public CandideDirection Direction;
    public int Index;
    public float MinPatrolStopTime;
    public float MaxPatrolStopTime;
}

public class PathNode
{
    public Guid Id;
    public PathNodeData Data { get; set; } = new PathNodeData();
    public Vector2 ScreenPixelPosition;
    public Vector3 Position;
    public bool IsSelected;

    public override string ToString()
    {
        // A null or empty name prints as Unnamed, so every node gets a readable label.
        return $"Node: {(string.IsNullOrEmpty(Data.Name) ? "Unnamed" : Data.Name)}, " +
               $"Flags: {Data.Flags}, Direction: {Data.Direction}, Index: {Data.Index}, " +
               $"MinPatrolStopTime: {Data.MinPatrolStopTime}, MaxPatrolStopTime: {Data.MaxPatrolStopTime}";
    }
}
