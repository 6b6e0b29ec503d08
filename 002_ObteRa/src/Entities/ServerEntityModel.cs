using Shared.Entity;

namespace ObteRa.Entities;

/// <summary>
/// The server's record of one entity: what it is, where it is, and the state a client needs to
/// spawn it as the server has it.
/// </summary>
public class ServerEntityModel
{
    public Guid Id;
    public Guid BaseId;
    public Guid WorldId;
    public EntityType EntityType;
    public Vector3 Position;
    public Vector3 Velocity;
    public float Direction;
    public float Health;
    public float MaxHealth;
    public Guid? TargetEntityId;
    public int? ControllerState;
    public int? FrameOverride;
    public Dictionary<string, string>? Parameters;
    public Guid? CarriedEntityId;
    public Guid? CarrierEntityId;
    public Guid? DriverId;
    public bool IsThrown;
    public Guid? ThrowerId;
    public bool KillWhenThrowHit;
}
