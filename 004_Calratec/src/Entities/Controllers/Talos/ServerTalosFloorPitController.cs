namespace ObteRa.Entities.ControllerSets.Talos;

/// <summary>
/// The timings and depths of Talos's floor pits, which the client's pits play back: a pit warns,
/// then sinks (a super pit deeper and slower) and rises again.
/// </summary>
public static class ServerTalosFloorPitController
{
    public const float WarningTime = 1.5f;
    public const float TransitionTime = 1f;
    public const float SuperTransitionTime = 2f;
    public const float LiftBottom = -24f;
    public const float SuperLiftBottom = -48f;
}
