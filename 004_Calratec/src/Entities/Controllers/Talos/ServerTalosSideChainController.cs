namespace ObteRa.Entities.ControllerSets.Talos;

/// <summary>
/// The timing and depth of Talos's side chains, which the client's chains play back.
/// </summary>
public static class ServerTalosSideChainController
{
    public const float TransitionTime = 1f;
    public const float LiftBottom = -32f;
}
