namespace ObteRa.Entities.ControllerSets.Cyclops;

public enum CyclopsLaserPhase2MessageTypes : byte
{
    /// <summary>
    /// The laser starts from SourceEntity's eye on Target.
    /// </summary>
    Activate,
    ChangeTarget,
    Deactivate,
}

/// <summary>
/// What the server tells the phase 2 laser's controller.
/// </summary>
public class CyclopsLaserPhase2Message
{
    public CyclopsLaserPhase2MessageTypes Type;
    public Guid? SourceEntity;
    public Guid Target;
}
