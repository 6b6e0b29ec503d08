namespace ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher;

public partial class ServerMagusOrcusController
{
    /// <summary>
    /// The aim point goes back onto the magus itself, so that a stunned magus aims nowhere until it
    /// checks its target again.
    /// </summary>
    private void ResetTargetPosition()
    {
        Blackboard.SetValue(TargetPosition, Entity.Position);
    }
}
