using Shared.Entity.Components;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

/// <summary>
/// The components a still entity of a puzzle (a gate) turns on and off.
/// </summary>
public static class StaticEntityComponents
{
    /// <summary>
    /// What stops others going through it: off while a gate stands open.
    /// </summary>
    public const Component StaticCollision = Component.Collision;
}
