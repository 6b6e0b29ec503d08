/*
 * Pairs an interaction type with an untyped target object and an optional world id, and returns
 * the target as an entity for the types that carry one. Pickup, EntityGrab, Gravestone and Repair
 * are the only types treated as entity targets. Both accessors list the same four types, so a new
 * entity type must be added to both.
 */
using System.Data;
using Shared.Entity;

namespace Shared.Models.Interaction;

public class Interaction
{
    public readonly InteractionType Type;
    public readonly object InteractionTarget;
    public Guid InteractionWorldId;

    /// <summary>
    /// When worldId is omitted it is Guid.Empty.
    /// </summary>
    public Interaction(InteractionType type, object interactionTarget, Guid worldId = default)
    {
        Type = type;
        InteractionTarget = interactionTarget;
        InteractionWorldId = worldId;
    }

    /// <summary>
    /// For the four entity types it casts the target and returns it; any other type throws
    /// ConstraintException. If the stored target is some object other than an EntityWrapper, the
    /// cast throws InvalidCastException.
    /// </summary>
    public EntityWrapper GetEntity()
    {
        if (Type == InteractionType.Pickup)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.EntityGrab)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.Gravestone)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.Repair)
        {
            return (EntityWrapper)InteractionTarget;
        }

        throw new ConstraintException($"The type of the interaction is not Entity. Was {Type}");
    }

    /// <summary>
    /// Uses the same type test as GetEntity, but returns null instead of throwing when the type is
    /// not one of the four.
    /// </summary>
    public EntityWrapper? GetEntityOrNull()
    {
        if (Type == InteractionType.Pickup)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.EntityGrab)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.Gravestone)
        {
            return (EntityWrapper)InteractionTarget;
        }

        if (Type == InteractionType.Repair)
        {
            return (EntityWrapper)InteractionTarget;
        }

        return null;
    }
}
