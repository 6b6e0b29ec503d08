namespace ObteRa.Entities.ControllerSets.Cyclops;

public enum CyclopsArmMessageTypes : byte
{
    /// <summary>
    /// Float: the health the arm has left in the squeeze attack.
    /// </summary>
    SqueezeAttackArmHealth,
}

/// <summary>
/// What the server tells a cyclops arm's controller.
/// </summary>
public class CyclopsArmMessage
{
    public CyclopsArmMessageTypes Type;
    public float Float;
}
