using System;
using Microsoft.Xna.Framework;

namespace Shared.Models.Raids;

public class RaidInstanceModel
{
    public required Guid Id;
    public required Guid TargetTownId;
    public required string RaidDataId;
    public float Timer;
    public required float AttackingTime;
    public required float ApproachingTime;
    public required float PreparingTime;
    public RaidState State;
    public required Vector2 StartPosition;
    public enum RaidState : byte
    {
        Preparing,
        Approaching,
        Attacking,
        // The same values under the names that the client uses.
        Started = Attacking,
        // A raid that no longer runs.
        Inactive = 3
    }

    /// <summary>
    /// Can be used to check if only part of the required number of entities (RequiredProgress) have been completed.
    /// (E.g., defend the crown until it is broken.)<br/>
    /// or any number like in the defend scenario.
    /// </summary>
    public float CurrentProgress;
    /// <summary>
    /// Holds the goal that CurrentProgress is compared against.
    /// </summary>
    public float RequiredProgress;
    public Vector3? LastKilledEntityPosition;
    public bool StartedByWarDeclaration;
}
