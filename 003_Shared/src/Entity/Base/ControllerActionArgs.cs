/*
 * Bag of parameters that an action hands to the tasks it creates. It carries targets, an inventory
 * item, wander settings, a follow entity, a position and a movement speed. Field defaults stand
 * wherever a caller leaves a field unset.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Shared.Models;
using Shared.Models.Items;

namespace Shared.Entity.Base;

public class ControllerActionArgs
{
    public float FlankDirection = -1f;
    public bool ShouldWanderHome = true;
    public EntityWrapper Target;
    public IReadOnlyCollection<EntityWrapper> Targets;
    public Guid? InventoryId;
    public ItemInstanceModel ItemToConsume;
    public Vector2 WanderCenterPoint;
    public float WanderRadius;
    public EntityWrapper FollowEntity;
    public Vector2 Position2 = Vector2.Zero;
    public float MovementSpeed = 1920f;
    
    /// <summary>
    /// EmptyArgs is one shared, mutable static instance, so writing to its fields affects every
    /// user of it.
    /// </summary>
    public static ControllerActionArgs EmptyArgs = new()
    {
        Target = null,
        Targets = null
    };
}
