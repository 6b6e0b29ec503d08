using DorleZa.Shared.Serialization.Attributes;
using Shared.Aura.State;
using Shared.Combat;
using Shared.Helpers;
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
    public CastSpellArgs? ThrownCastSpellArgs;
    public EntityAttachPriority CarriedAttachPriority;
    /// <summary>
    /// The id, in its map, of an entity the map placed; 0 for the others.
    /// </summary>
    public ushort MapUniqueId;
    public List<(string AuraId, AuraBaseState State)> AuraList = new();

    /// <summary>
    /// The entity as the server simulates it, in its world's entity system; null while it has
    /// none (no template for its base id, or its world not loaded).
    /// </summary>
    [Unmanaged]
    public EntityWrapper? EntityWrapper;
}
