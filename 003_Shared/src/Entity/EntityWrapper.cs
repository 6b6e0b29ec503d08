/*
 * Gives one entity an object-style face over an entity-component store: a wrapper holds only an
 * index (Eid) and its owning EntitySystem, and every property reads or writes that index in one of
 * the system's per-component storages, such as General, CollisionComponent, Movable, Carrier or
 * Stun. The ref-returning members hand out the stored slot itself, so callers and the flag helpers
 * change it in place. The Component mask records which storages matter for an entity. Stun, Heal
 * and AddThreat check the matching flag first and do nothing without it, while the plain
 * properties index the storage without any check. The behaviour methods mostly pass work to the
 * system (knockback, floor height, removal) or to a stored component (acceleration, threat). Two
 * wrappers compare equal when they name the same index in the same system instance.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Combat;
using Shared.Entity.Aggro;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Construction;
using Shared.Models.DropTables;
using Shared.Models.Interaction;
using Shared.Models.Stats;

namespace Shared.Entity;

/// <summary>
/// Public API for an entity. Used on both the client and server.
/// </summary>
public sealed class EntityWrapper
{
    /// <summary>
    /// Read by Delete, which returns early when it is set, and by CanAttach, which refuses a target
    /// that has it. This class only reads it and never assigns it.
    /// </summary>
    public bool Removed;

    /// <summary>
    /// Slot index of the entity. Every component property uses it to index the matching storage in
    /// System, so one wrapper reads and writes exactly one slot in each storage.
    /// </summary>
    public int Eid;

    /// <summary>
    /// Store that holds all of this entity's component data. The constructor sets it and every
    /// member dereferences it.
    /// </summary>
    [Unmanaged] public EntitySystem System;

    /// <summary>
    /// Read from the system, so every wrapper of one EntitySystem reports the same world.
    /// </summary>
    public Guid WorldId => System.WorldId;

    #region Component Refs

    public Component Mask
    {
        get => System.Mask[Eid];
        set => System.Mask[Eid] = value;
    }

    /// <summary>
    /// Returns the stored mask slot itself rather than its value. SetFlag and RemoveFlag go through
    /// it so their change stays in System.Mask. HasFlags only reads, so it can use the Mask getter.
    /// </summary>
    public ref Component MaskRef => ref System.Mask[Eid];

    // The entity's component flags, set, cleared and tested on the entity itself.
    public void SetFlag(Component flags) => MaskRef.SetFlag(flags);
    public void RemoveFlag(Component flags) => MaskRef.RemoveFlag(flags);
    public bool HasFlags(Component flags) => Mask.HasFlags(flags);

    public FactionMask FactionMask
    {
        get => System.FactionComponent[Eid].FactionMask;
        set => System.FactionComponent[Eid].FactionMask = value;
    }

    /// <summary>
    /// Like MaskRef, this gives the stored faction mask itself, so changes made through it land in
    /// the FactionComponent slot.
    /// </summary>
    public ref FactionMask FactionMaskRef => ref System.FactionComponent[Eid].FactionMask;
    public EntityFlags EntityFlags
    {
        get => System.FactionComponent[Eid].EntityFlags;
        set => System.FactionComponent[Eid].EntityFlags = value;
    }

    public ref EntityFlags EntityFlagsRef => ref System.FactionComponent[Eid].EntityFlags;

    public FactionComponent FactionComponent
    {
        get => System.FactionComponent[Eid];
        set => System.FactionComponent[Eid] = value;
    }

    public ref FactionComponent FactionComponentRef => ref System.FactionComponent[Eid];

    public bool DoNotGenerateThreat
    {
        get => FactionComponent.EntityFlags.HasFlags(EntityFlags.DoNotGenerateThreat);
        // The setter works through FactionComponentRef, so SetFlag and RemoveFlag change the
        // stored EntityFlags in place. The getter only needs to read them.
        set
        {
            if (value)
                FactionComponentRef.EntityFlags.SetFlag(EntityFlags.DoNotGenerateThreat);
            else
                FactionComponentRef.EntityFlags.RemoveFlag(EntityFlags.DoNotGenerateThreat);
        }
    }

    public Guid Id
    {
        get => System.General[Eid].Id;
        set => System.General[Eid].Id = value;
    }

    public int IncId
    {
        get => System.General[Eid].IncId;
        set => System.General[Eid].IncId = value;
    }

    public float Direction
    {
        get => System.General[Eid].Direction;
        set => System.General[Eid].Direction = value;
    }

    /// <summary>
    /// Projects Position onto X and Y. The setter writes only those two fields and keeps Z, e.g.
    /// setting (3, 4) on a position of (1, 2, 5) gives (3, 4, 5).
    /// </summary>
    public Vector2 Position2
    {
        get => System.General[Eid].Position.ToVector2();
        set
        {
            System.General[Eid].Position.X = value.X;
            System.General[Eid].Position.Y = value.Y;
        }
    }

    public Guid BaseGuid
    {
        get => System.General[Eid].BaseGuid;
        set => System.General[Eid].BaseGuid = value;
    }


    /// <summary>
    /// Full 3D position in the General component. Position2, WorldPosition, PositionRef and the
    /// PositionX/Y/Z refs all read this same field.
    /// </summary>
    public Vector3 Position
    {
        get => System.General[Eid].Position;
        set => System.General[Eid].Position = value;
    }

    /// <summary>
    /// The position in the entity's world, the space of its system, which is Position.
    /// </summary>
    public Vector3 WorldPosition => Position;

    /// <summary>
    /// These refs let a caller update one axis or the whole vector in the stored slot, e.g.
    /// PositionX += 1, without reading and writing back the full Vector3.
    /// </summary>
    public ref Vector3 PositionRef => ref System.General[Eid].Position;

    public ref float PositionX => ref System.General[Eid].Position.X;

    public ref float PositionY => ref System.General[Eid].Position.Y;

    public ref float PositionZ => ref System.General[Eid].Position.Z;

    public Vector3 Velocity
    {
        get => System.General[Eid].Velocity;
        set => System.General[Eid].Velocity = value;
    }

    /// <summary>
    /// Same pattern as Position2: the setter replaces X and Y of the velocity and leaves Z as it
    /// was.
    /// </summary>
    public Vector2 Velocity2
    {
        get => System.General[Eid].Velocity.ToVector2();
        set
        {
            System.General[Eid].Velocity.X = value.X;
            System.General[Eid].Velocity.Y = value.Y;
        }
    }

    public Vector3 ExtraVelocity
    {
        get => System.General[Eid].ExtraVelocity;
        set => System.General[Eid].ExtraVelocity = value;
    }

    /// <summary>
    /// Refs into the stored velocity, so a single component can be changed in place.
    /// </summary>
    public ref float VelocityX => ref System.General[Eid].Velocity.X;

    public ref float VelocityY => ref System.General[Eid].Velocity.Y;

    public ref float VelocityZ => ref System.General[Eid].Velocity.Z;

    public Vector3 Acceleration
    {
        get => System.General[Eid].Acceleration;
        set => System.General[Eid].Acceleration = value;
    }

    public float HeightFromFloor
    {
        get => System.General[Eid].HeightFromFloor;
        set => System.General[Eid].HeightFromFloor = value;
    }

    public float FloorHeight
    {
        get => System.General[Eid].FloorHeight;
        set => System.General[Eid].FloorHeight = value;
    }

    public int StandingOnEntityId
    {
        get => System.General[Eid].StandingOnEntityId;
        set => System.General[Eid].StandingOnEntityId = value;
    }

    public string Name
    {
        get => System.General[Eid].Name;
        set => System.General[Eid].Name = value;
    }

    public double Friction
    {
        get => System.General[Eid].Friction;
        set => System.General[Eid].Friction = value;
    }

    public double AirFriction
    {
        get => System.General[Eid].AirFriction;
        set => System.General[Eid].AirFriction = value;
    }

    public float AccelerationScale
    {
        get => System.General[Eid].AccelerationScale;
        set => System.General[Eid].AccelerationScale = value;
    }

    public float GravityScale
    {
        get => System.General[Eid].GravityScale;
        set => System.General[Eid].GravityScale = value;
    }

    public float DistanceWalked
    {
        get => System.General[Eid].DistanceWalked;
        set => System.General[Eid].DistanceWalked = value;
    }

    public float SortOffset
    {
        get => System.General[Eid].SortOffset;
        set => System.General[Eid].SortOffset = value;
    }

    public SpriteSheet SpriteSheet
    {
        get => System.General[Eid].SpriteSheet;
        set => System.General[Eid].SpriteSheet = value;
    }

    public SpriteSheet ShadowSpriteSheet
    {
        get => System.General[Eid].ShadowSpriteSheet;
        set => System.General[Eid].ShadowSpriteSheet = value;
    }

    public int Frame
    {
        get => System.General[Eid].Frame;
        set => System.General[Eid].Frame = value;
    }

    public Color Color
    {
        get => System.General[Eid].Color;
        set => System.General[Eid].Color = value;
    }

    public Vector4 FlashColor
    {
        get => System.General[Eid].FlashColor;
        set => System.General[Eid].FlashColor = value;
    }

    public bool Visible
    {
        get => System.General[Eid].Visible;
        set => System.General[Eid].Visible = value;
    }

    public bool Render3D
    {
        get => System.General[Eid].Render3D;
        set => System.General[Eid].Render3D = value;
    }

    public bool UsesSpac
    {
        get => System.General[Eid].UsesSpac;
        set => System.General[Eid].UsesSpac = value;
    }

    public IndexedMesh EntityMesh
    {
        get => System.General[Eid].EntityMesh;
        set => System.General[Eid].EntityMesh = value;
    }

    public Vector3 MeshOffset
    {
        get => System.General[Eid].MeshOffset;
        set => System.General[Eid].MeshOffset = value;
    }

    /// <summary>
    /// The height offset at which player attacks emit from. By default it's half the entity height, but this can be used to change that.
    /// It is also used for character acquisition.
    /// </summary>
    public ref float MeshOffsetY => ref System.General[Eid].MeshOffset.Y;

    public float DepthOffset
    {
        get => System.General[Eid].DepthOffset;
        set => System.General[Eid].DepthOffset = value;
    }

    public bool HasFull3DMesh
    {
        get => System.General[Eid].HasFull3DMesh;
        set => System.General[Eid].HasFull3DMesh = value;
    }

    public bool HasNoShadow
    {
        get => System.General[Eid].HasNoShadow;
        set => System.General[Eid].HasNoShadow = value;
    }

    public bool RotateSprite
    {
        get => System.General[Eid].RotateSprite;
        set => System.General[Eid].RotateSprite = value;
    }

    public bool DrawWithNoise
    {
        get => System.General[Eid].DrawWithNoise;
        set => System.General[Eid].DrawWithNoise = value;
    }

    public bool Immovable
    {
        get => System.General[Eid].Immovable;
        set => System.General[Eid].Immovable = value;
    }

    public bool IsAllowedInPits
    {
        get => System.General[Eid].IsAllowedInPits;
        set => System.General[Eid].IsAllowedInPits = value;
    }

    public float Highlight
    {
        get => System.General[Eid].Highlight;
        set => System.General[Eid].Highlight = value;
    }

    public Material Material
    {
        get => System.General[Eid].Material;
        set => System.General[Eid].Material = value;
    }

    public bool UsePositionBasedUvs
    {
        get => System.General[Eid].UsePositionBasedUvs;
        set => System.General[Eid].UsePositionBasedUvs = value;
    }

    /// <summary>
    /// Returns the list object held in the General component, not a copy, so adding or removing
    /// auras through it changes the entity's own list.
    /// </summary>
    public List<AbstractAura<EntityWrapper>> Auras => System.General[Eid].Auras;

    public float Fdt
    {
        get => System.General[Eid].Fdt;
        set => System.General[Eid].Fdt = value;
    }

    public double Dt
    {
        get => System.General[Eid].Dt;
        set => System.General[Eid].Dt = value;
    }

    public AbstractController Controller
    {
        get => System.ControllerComponent[Eid].Controller;
        set => System.ControllerComponent[Eid].Controller = value;
    }

    public AbstractAi Ai
    {
        get => System.ControllerComponent[Eid].Ai;
        set => System.ControllerComponent[Eid].Ai = value;
    }

    /// <summary>
    /// CollisionHeight and CollisionWeight below read and write fields of this same Shape inside
    /// the stored collision component.
    /// </summary>
    public CollisionShape Shape
    {
        get => System.CollisionComponent[Eid].Shape;
        set => System.CollisionComponent[Eid].Shape = value;
    }

    public CollisionMasks CollisionGroupMask
    {
        get => System.CollisionComponent[Eid].CollisionGroupMask;
        set => System.CollisionComponent[Eid].CollisionGroupMask = value;
    }

    public CollisionMasks NoCollisionGroupMask
    {
        get => System.CollisionComponent[Eid].NoCollisionGroupMask;
        set => System.CollisionComponent[Eid].NoCollisionGroupMask = value;
    }

    public ref CollisionMasks CollisionMaskRef => ref System.CollisionComponent[Eid].CollisionGroupMask;

    public bool Standable
    {
        get => System.CollisionComponent[Eid].Standable;
        set => System.CollisionComponent[Eid].Standable = value;
    }

    /// <summary>
    /// Height of the entity used for collision.
    /// </summary>
    public float CollisionHeight
    {
        get => System.CollisionComponent[Eid].Shape.Height3D;
        set => System.CollisionComponent[Eid].Shape.Height3D = value;
    }

    /// <summary>
    /// The maximum height of which an entity can step upon when colliding with the terrain.
    /// </summary>
    public float TerrainStepHeight
    {
        get => System.CollisionComponent[Eid].TerrainStepHeight;
        set => System.CollisionComponent[Eid].TerrainStepHeight = value;
    }

    /// <summary>
    /// The maximum height of which an entity can step upon when colliding with another entity.
    /// </summary>
    public float EntityStepHeight
    {
        get => System.CollisionComponent[Eid].EntityStepHeight;
        set => System.CollisionComponent[Eid].EntityStepHeight = value;
    }
    
    /// <summary>
    /// Weight lives on the collision Shape, not on the component, and it is written in place on the
    /// stored slot.
    /// </summary>
    public float CollisionWeight
    {
        get => System.CollisionComponent[Eid].Shape.Weight;
        set => System.CollisionComponent[Eid].Shape.Weight = value;
    }

    public bool NoEntityCollision
    {
        get => System.CollisionComponent[Eid].NoEntityCollision;
        set => System.CollisionComponent[Eid].NoEntityCollision = value;
    }

    public bool NoTerrainCollision
    {
        get => System.CollisionComponent[Eid].NoTerrainCollision;
        set => System.CollisionComponent[Eid].NoTerrainCollision = value;
    }

    public sbyte CollisionInRest
    {
        get => System.CollisionComponent[Eid].InRest;
        set => System.CollisionComponent[Eid].InRest = value;
    }

    public IAggroField AggroField
    {
        get => System.AggressiveComponent[Eid].AggroField;
        set => System.AggressiveComponent[Eid].AggroField = value;
    }

    public EntityWrapper TargetOfAggro
    {
        get => System.AggressiveComponent[Eid].Target;
        set => System.AggressiveComponent[Eid].Target = value;
    }

    /// <summary>
    /// Each read first runs CheckThreatTableIsOk on the stored aggressive component, passing this
    /// wrapper, and only then returns the table. Callers therefore never get the table without that
    /// check having run. There is no setter.
    /// </summary>
    public ThreatTable ThreatTable
    {
        get
        {
            System.AggressiveComponent[Eid].CheckThreatTableIsOk(this);
            return System.AggressiveComponent[Eid].ThreatTable;
        }
    }

    /// <summary>
    /// Ref to the stored aggressive component, so calls and writes made through it persist on the
    /// entity.
    /// </summary>
    public ref AggressiveComponent AggressiveComponent => ref System.AggressiveComponent[Eid];

    /// <summary>
    /// Raw field: assigning here skips Heal's MaxHealth cap and does not check for the Health flag.
    /// </summary>
    public float Health
    {
        get => System.HealthComponent[Eid].Health;
        set => System.HealthComponent[Eid].Health = value;
    }

    public float MaxHealth
    {
        get => System.HealthComponent[Eid].MaxHealth;
        set => System.HealthComponent[Eid].MaxHealth = value;
    }

    public float InvincibilityTime
    {
        get => System.HealthComponent[Eid].InvincibilityTime;
        set => System.HealthComponent[Eid].InvincibilityTime = value;
    }

    /// <summary>
    /// Ref to the stored stats, so changes made through it stay on the entity.
    /// CharacterSpeedMultiplier and Stun's resistance check read from it.
    /// </summary>
    public ref EntityStats Stats => ref System.StatsComponent[Eid].Stats;

    /// <summary>The entity's movement speed stat, which scales how fast it walks.</summary>
    public float CharacterSpeedMultiplier => Stats.Get(StatId.MovementSpeed);

    /// <summary>
    /// Energy sits in the stats component next to Stats, not in the health component.
    /// </summary>
    public float Energy
    {
        get => System.StatsComponent[Eid].Energy;
        set => System.StatsComponent[Eid].Energy = value;
    }

    public DropTableSystem DropTable
    {
        get => System.DropTableComponent[Eid].DropTable;
        set => System.DropTableComponent[Eid].DropTable = value;
    }

    public string ScriptName
    {
        get => System.InteractComponent[Eid].ScriptName;
        set => System.InteractComponent[Eid].ScriptName = value;
    }

    public bool IsInteractionArea
    {
        get => System.InteractComponent[Eid].IsInteractionArea;
        set => System.InteractComponent[Eid].IsInteractionArea = value;
    }

    public InteractionType InteractionType
    {
        get => System.InteractComponent[Eid].InteractionType;
        set => System.InteractComponent[Eid].InteractionType = value;
    }

    /// <summary>
    /// Each LightSource property reads or writes one field of this entity's LightSourceComponent
    /// slot.
    /// </summary>
    public float LightSourceRadius
    {
        get => System.LightSourceComponent[Eid].Radius;
        set => System.LightSourceComponent[Eid].Radius = value;
    }

    public float LightSourceHardness
    {
        get => System.LightSourceComponent[Eid].Hardness;
        set => System.LightSourceComponent[Eid].Hardness = value;
    }

    public Vector3 LightSourceColor
    {
        get => System.LightSourceComponent[Eid].Color;
        set => System.LightSourceComponent[Eid].Color = value;
    }

    public Vector3 LightSourceOffset
    {
        get => System.LightSourceComponent[Eid].Offset;
        set => System.LightSourceComponent[Eid].Offset = value;
    }

    public Vector3 LightSourceAttenuation
    {
        get => System.LightSourceComponent[Eid].Attenuation;
        set => System.LightSourceComponent[Eid].Attenuation = value;
    }

    public bool LightSourceDrawShadows
    {
        get => System.LightSourceComponent[Eid].DrawShadows;
        set => System.LightSourceComponent[Eid].DrawShadows = value;
    }

    public bool LightSourceDrawEntityShadows
    {
        get => System.LightSourceComponent[Eid].DrawEntityShadows;
        set => System.LightSourceComponent[Eid].DrawEntityShadows = value;
    }

    public bool LightSourceSelfShadow
    {
        get => System.LightSourceComponent[Eid].SelfShadow;
        set => System.LightSourceComponent[Eid].SelfShadow = value;
    }

    public LightSourceComponentType LightSourceType
    {
        get => System.LightSourceComponent[Eid].Type;
        set => System.LightSourceComponent[Eid].Type = value;
    }

    /// <summary>
    /// Id of the entity that carries this one, kept in the Movable component. It pairs with
    /// CarriedId on the carrier's Carrier component, and CanAttach resolves it to decide whether a
    /// target is already held.
    /// </summary>
    public Guid? CarrierId
    {
        get => System.Movable[Eid].CarrierId;
        set => System.Movable[Eid].CarrierId = value;
    }

    /// <summary>
    /// Resolves CarrierId through the system, so it yields the same entity as CarrierEntity.
    /// </summary>
    public EntityWrapper CarryingEntity => System.GetEntityById(CarrierId);

    public Guid? ThrowerId
    {
        get => System.Movable[Eid].ThrowerId;
        set => System.Movable[Eid].ThrowerId = value;
    }

    /// <summary>
    /// Offset kept on the carried side in the Movable component, separate from CarryingOffset,
    /// which is kept on the carrier's Carrier component.
    /// </summary>
    public Vector3 CarriableOffset
    {
        get => System.Movable[Eid].Offset;
        set => System.Movable[Eid].Offset = value;
    }

    public bool Carriable
    {
        get => System.Movable[Eid].Carriable;
        set => System.Movable[Eid].Carriable = value;
    }

    public bool Pushable
    {
        get => System.Movable[Eid].Pushable;
        set => System.Movable[Eid].Pushable = value;
    }

    public bool Pullable
    {
        get => System.Movable[Eid].Pullable;
        set => System.Movable[Eid].Pullable = value;
    }

    public bool KillWhenThrown
    {
        get => System.Movable[Eid].KillWhenThrown;
        set => System.Movable[Eid].KillWhenThrown = value;
    }

    public float StrengthRequirement
    {
        get => System.Movable[Eid].StrengthRequirement;
        set => System.Movable[Eid].StrengthRequirement = value;
    }

    /// <summary>
    /// Stored as a nullable value per slot. Assigning null clears it for this entity.
    /// </summary>
    public Gatherable? Gatherable
    {
        get => System.Gatherable[Eid];
        set => System.Gatherable[Eid] = value;
    }

    /// <summary>
    /// Construction materials are kept in the Movable component alongside the carry and throw data,
    /// not in the Furniture component.
    /// </summary>
    public ConstructionMaterialsAggregate ConstructionMaterials
    {
        get => System.Movable[Eid].ConstructionMaterials;
        set => System.Movable[Eid].ConstructionMaterials = value;
    }

    public float CarryStrengthRequirement
    {
        get => System.Movable[Eid].CarryStrengthRequirement;
        set => System.Movable[Eid].CarryStrengthRequirement = value;
    }

    public DamageTypesArray MovableDamage
    {
        get => System.Movable[Eid].Damage;
        set => System.Movable[Eid].Damage = value;
    }

    public float CatapultedDamage
    {
        get => System.Movable[Eid].CatapultedDamage;
        set => System.Movable[Eid].CatapultedDamage = value;
    }

    public float CatapultedImpactRadius
    {
        get => System.Movable[Eid].CatapultedImpactRadius;
        set => System.Movable[Eid].CatapultedImpactRadius = value;
    }

    public float MovableDamageVelocityThreshold
    {
        get => System.Movable[Eid].DamageVelocityThreshold;
        set => System.Movable[Eid].DamageVelocityThreshold = value;
    }

    public float ImpactRadius
    {
        get => System.Movable[Eid].ImpactRadius;
        set => System.Movable[Eid].ImpactRadius = value;
    }

    public bool IsThrown
    {
        get => System.Movable[Eid].IsThrown;
        set => System.Movable[Eid].IsThrown = value;
    }

    public DamageVfxType DamageVfxType
    {
        get => System.Movable[Eid].DamageVfxType;
        set => System.Movable[Eid].DamageVfxType = value;
    }

    public float RequiredFurnitureModeHits
    {
        get => System.Furniture[Eid].RequiredFurnitureModeHits;
        set => System.Furniture[Eid].RequiredFurnitureModeHits = value;
    }

    public string[] CraftingStationFlags
    {
        get => System.Furniture[Eid].CraftingStationFlags;
        set => System.Furniture[Eid].CraftingStationFlags = value;
    }

    /// <summary>
    /// Id of the entity this one carries, in the Carrier component. CanAttach refuses every new
    /// target while it is non-null.
    /// </summary>
    public Guid? CarriedId
    {
        get => System.Carrier[Eid].CarriedId;
        set => System.Carrier[Eid].CarriedId = value;
    }

    public Vector3 CarryingOffset
    {
        get => System.Carrier[Eid].Offset;
        set => System.Carrier[Eid].Offset = value;
    }

    /// <summary>
    /// When true on a carrier, CanAttach called with playerAttach may return true for the entity it
    /// holds.
    /// </summary>
    public bool AllowPlayerSteal
    {
        get => System.Carrier[Eid].AllowPlayerSteal;
        set => System.Carrier[Eid].AllowPlayerSteal = value;
    }

    /// <summary>
    /// Resolves CarriedId through the system.
    /// </summary>
    public EntityWrapper CarriedEntity => System.GetEntityById(CarriedId);

    public EntityWrapper CarrierEntity => System.GetEntityById(CarrierId);

    public Matrix MeshTransformMatrix
    {
        get => System.MeshTransform[Eid].Matrix;
        set => System.MeshTransform[Eid].Matrix = value;
    }

    /// <summary>
    /// Ref to the stored matrix, so the transform can be changed in place.
    /// </summary>
    public ref Matrix MeshTransformMatrixRef => ref System.MeshTransform[Eid].Matrix;

    public SpriteSheet TextureTransformSheet
    {
        get => System.TextureTransform[Eid].SpriteSheet;
        set => System.TextureTransform[Eid].SpriteSheet = value;
    }

    public float TextureTransformValue
    {
        get => System.TextureTransform[Eid].Value;
        set => System.TextureTransform[Eid].Value = value;
    }

    /// <summary>
    /// Writing these sets the stored knockback fields directly rather than going through
    /// SetKnockback as Knockback and PushTo do.
    /// </summary>
    public Vector3 KnockbackVelocity
    {
        get => System.Knockback[Eid].KnockbackVelocity;
        set => System.Knockback[Eid].KnockbackVelocity = value;
    }

    public float KnockbackDuration
    {
        get => System.Knockback[Eid].KnockbackDuration;
        set => System.Knockback[Eid].KnockbackDuration = value;
    }

    /// <summary>
    /// Stun raises this with Math.Max and sets the Stun flag. Assigning here changes only the
    /// duration and leaves the mask alone.
    /// </summary>
    public float StunDuration
    {
        get => System.Stun[Eid].StunDuration;
        set => System.Stun[Eid].StunDuration = value;
    }

    /// <summary>
    /// The entity that stunned this one last, when the stun's caller knew it.
    /// </summary>
    public Guid? StunningEntityId
    {
        get => System.Stun[Eid].StunningEntityId;
        set => System.Stun[Eid].StunningEntityId = value;
    }

    public Guid LeaderId
    {
        get => System.Grouped[Eid].LeaderId;
        set => System.Grouped[Eid].LeaderId = value;
    }

    /// <summary>
    /// The getter looks LeaderId up in EntityIdMap and yields null when no entry has that id.
    /// Setting null resets LeaderId to the Guid default.
    /// </summary>
    public EntityWrapper Leader
    {
        get => System.EntityIdMap.GetValueOrDefault(System.Grouped[Eid].LeaderId);
        set => System.Grouped[Eid].LeaderId = value?.Id ?? default;
    }
    #endregion


    /// <summary>
    /// Stores only the index and the system. Nothing is created or checked here, so slot eid must
    /// already be meaningful in system.
    /// </summary>
    public EntityWrapper(int eid, EntitySystem system)
    {
        Eid = eid;
        System = system;
    }

    /// <summary>
    /// Equal when both wrappers point at the same slot of the same EntitySystem instance, so
    /// separate wrapper objects for one entity compare equal. Removed and the component data play
    /// no part, and the same Eid in two different systems is not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is EntityWrapper other && Eid == other.Eid && ReferenceEquals(System, other.System);
    }

    public override int GetHashCode()
    {
        // Combines the same two values Equals compares, so equal wrappers hash alike.
        return HashCode.Combine(Eid, System);
    }

    public override string ToString()
    {
        // Doubled braces are literal braces, e.g. a Name of Slime at slot 7 prints Entity
        // {name:'Slime', id:7}.
        return $"Entity {{name:'{Name}', id:{Eid}}}";
    }

    public void SetSprite(string source, int width, int height, int offsetx = 0, int offsety = 0)
    {
        // Builds the sheet through the shared content helper. The offsets default to 0 when
        // omitted.
        SpriteSheet = DorleZa.Shared.Content.SpriteSheet(source, width, height, offsetx, offsety);
    }

    public void SetColor(float r, float g, float b, float a)
    {
        // Uses the XNA float constructor, so each channel is given on a 0 to 1 scale.
        Color = new Color(r, g, b, a);
    }

    public void SetColorAlpha(float alphaPercentage)
    {
        // Keeps the current red, green and blue and replaces only the alpha, given on a 0 to 1
        // scale.
        Color = new Color(Color, alphaPercentage);
    }

    public float TurnTo(EntityWrapper target)
    {
        // Direction follows the 2D vector from this entity to the target, so a difference in
        // height is ignored. The return value is a fixed 0.2 whatever the target.
        Direction = (target.Position2 - Position2).ToFloatDirection();
        return 0.2f;
    }

    /// <summary>
    /// Checks that this entity can pick up the target entity.
    /// </summary>
    public bool CanAttach(EntityWrapper target, bool allowThrown = false, bool playerAttach = false)
    {
        // Checks run in order and the first failure wins: a removed target, this entity already
        // carrying something, a thrown target unless allowThrown is set, then a target held by a
        // carrier the system can find.
        if (target.Removed) return false;
        if (System.Carrier[Eid].CarriedId != null) return false; // Already attached to something
        if (!allowThrown && target.IsThrown) return false; // Target entity is currently thrown
        // A non-negative index means the target's CarrierId names a known entity. Otherwise the
        // target counts as free and the method returns true.
        var carrierIndex = System.GetEntityIndexById(System.Movable[target.Eid].CarrierId);
        if (carrierIndex >= 0)
        {
            // A held target can still be taken, but only by a player attach when its current
            // carrier allows player steal. For example, playerAttach true with AllowPlayerSteal
            // true returns true, and either one false returns false.
            if (playerAttach && System.Carrier[carrierIndex].AllowPlayerSteal) return true;
            return false; // Target is already attached to another entity
        }
        
        return true;
    }

    /// <summary>
    /// Tries attaching (carrying) another entity.
    /// </summary>
    public bool TryAttach(EntityWrapper target, bool allowThrown, bool playerAttach = false)
    {
        throw new NotImplementedException("TryAttach has been removed. Use the EntityManager attach instead.");
    }

    /// <summary>
    /// Detaches whatever entity this one is carrying.
    /// </summary>
    /// <returns>The entity that was detached, or null if nothing was carried</returns>
    public EntityWrapper Detach()
    {
        throw new NotImplementedException("Detach has been removed. Use the EntityManager detach instead.");
    }

    /// <summary>
    /// Recompute floor height, as well as height from floor.
    /// </summary>
    public void FixFloorHeight()
    {
        // The system recomputes the floor for this slot first, then a negative FloorHeight is
        // raised to 0, e.g. -2.5 becomes 0 while 1.5 is kept. Any change to HeightFromFloor comes
        // from the system call alone.
        System.UpdateFloorHeight(Eid);

        if (FloorHeight < 0)
            FloorHeight = 0;
    }

    /// <summary>
    /// Knock back the coordinator entity in the specified direction for the specified duration.
    /// </summary>
    public void Knockback(Vector3 velocity, float duration)
    {
        // All knockback state is set by the system for this slot. The wrapper only forwards
        // velocity and duration.
        System.SetKnockback(Eid, velocity, duration);
    }

    /// <summary>
    /// Pushes the entity towards the position: it moves the whole way there in 1 / speed seconds,
    /// for the duration at most.
    /// </summary>
    public void PushTo(Vector3 position, float speed, float duration)
    {
        // Velocity is the offset to the target scaled by speed, e.g. a target 4 units away along X
        // with speed 2 gives a velocity of (8, 0, 0), which covers the distance in 0.5 time units
        // if duration is at least that long.
        Knockback((position - Position) * speed, duration);
    }

    /// <summary>
    /// Stuns this entity, causing it to be unable to move or act for the specified duration.
    /// The entity must have the required components otherwise this method will do nothing.
    /// The stunning entity's id is recorded when the caller knows it.
    /// </summary>
    public void Stun(float duration, bool ignoreResistance = false, Guid? stunningEntityId = null)
    {
        // Without a controller nothing happens: there is no resistance roll, no duration change
        // and no flag.
        if (!Mask.HasFlags(Component.Controller)) return;

        // Resistance is read from the "status:stun" stat. A chance of 1 or more always resists. A
        // chance of 0 or less never resists. In between, a chance of 0.3 resists the stun only
        // when the random roll is below 0.3, so about 30% of stuns are resisted.
        if (!ignoreResistance && Mask.HasFlags(Component.Stats))
        {
            var stats = Stats;
            if (stats.TryGet("status:stun", out var chance))
            {
                if (chance >= 1) return;
                if (chance > 0 && SharedGlobals.Random.NextSingle() < chance)
                    return;
            }
        }

        // The longer stun wins: a running stun of 1.5 hit with 0.5 stays 1.5, while hit with 3 it
        // becomes 3. The stunner id is overwritten on every call that gets this far, to null when
        // none is passed. The Stun flag is set last, through MaskRef, so it is stored in place.
        StunDuration = Math.Max(StunDuration, duration);
        StunningEntityId = stunningEntityId;
        MaskRef.SetFlag(Component.Stun);
    }

    /// <summary>
    /// Heals this entity.
    /// </summary>
    /// <returns>The actual amount of health healed.</returns>
    public float Heal(float amount)
    {
        // Without a Health component this returns 0 and leaves everything unchanged. Otherwise
        // health is capped at MaxHealth and the return value is the change actually applied, e.g.
        // 80 of 100 healed by 30 ends at 100 and returns 20. A negative amount such as -10 lowers
        // 80 to 70 and returns -10.
        if (!Mask.HasFlags(Component.Health)) return 0;
        
        var oldHealth = Health;
        Health = Math.Min(Health + amount, MaxHealth);
        return Health - oldHealth;
    }

    /// <summary>
    /// Deletes the entity from the next world state. Does not exist immediately.
    /// Not intended to be used for actual killing; instead use the <see cref="HealthComponent"/>.
    /// </summary>
    public void Delete(EntityRemoveInfo removeInfo = default)
    {
        // A wrapper flagged Removed returns at once, so the system is not asked to remove the slot
        // again. Otherwise the slot and removeInfo go to RemoveEntity, and this method does not
        // set Removed itself.
        if (Removed) return;

        System.RemoveEntity(Eid, removeInfo);
    }

    /// <summary>
    /// Accelerate in the specified direction. Strength of acceleration is determined by the delta's magnitude.
    /// </summary>
    public void Accelerate(Vector2 delta)
    {
        // Called on the stored General slot, so whatever state Accelerate updates stays on the
        // entity.
        System.General[Eid].Accelerate(delta);
    }

    /// <summary>
    /// Throw the entity with the specified velocity.
    /// </summary>
    /// <param name="throwVelocity">The initial velocity to throw the entity at.</param>
    public void Throw(Vector3 throwVelocity)
    {
        throw new NotImplementedException("Throw has been removed. Use the EntityManager throw instead.");
    }

    /// <summary>
    /// Adds a new threat entry to this entity's threat table.
    /// </summary>
    /// <param name="threateningEntity">The entity producing threat.</param>
    /// <param name="threat">The amount of threat produced (can be negative to reduce threat).</param>
    public void AddThreat(EntityWrapper threateningEntity, float threat)
    {
        // Entities without the Aggressive flag ignore threat. Otherwise the stored component's
        // GenerateThreat receives the source, the amount and this wrapper, and because it is
        // called on the stored slot its updates persist.
        if (!Mask.HasFlags(Component.Aggressive)) return;

        System.AggressiveComponent[Eid].GenerateThreat(threateningEntity, threat, this);
    }
}
