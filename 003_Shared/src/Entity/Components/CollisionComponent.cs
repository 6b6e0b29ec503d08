using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using System;

namespace Shared.Entity.Components;

/// <summary>
/// The two masks work in opposite ways: one includes collision groups and the other excludes them.
/// </summary>
[EntityComponent]
public struct CollisionComponent
{
    public CollisionShape Shape;
    public CollisionMasks CollisionGroupMask; //This mask will check if the entity belongs to specified collision masks
    public CollisionMasks NoCollisionGroupMask; //This mask will not check if the entity belongs to specified collision masks
    public bool Standable;
    public bool NoTerrainCollision;
    public bool NoEntityCollision;
    /// <summary>
    /// Signed byte rest state.
    /// </summary>
    public SByte InRest;
    /// <summary>
    /// Largest rise the entity can step up onto without being blocked, with separate limits for
    /// terrain and entities.
    /// </summary>
    public float TerrainStepHeight;
    public float EntityStepHeight;
    /// <summary>
    /// Second collision shape, placed at AdditionalCollisionShapeOffset.
    /// </summary>
    public CollisionShape AdditionalCollisionShape;
    public Vector3 AdditionalCollisionShapeOffset;
}
