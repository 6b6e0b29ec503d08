using System.Runtime.CompilerServices;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Collision;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Interfaces.Entity;
using Shared.Interfaces.World;

namespace Shared.Entity;

/// <summary>
/// Fixed-capacity store of entities: every component lives in a parallel array indexed by the
/// entity slot, and Mask[slot] records which components are present. A slot whose mask is
/// Component.None is free and may be reused by NewEntity.
/// </summary>
public class EntitySystem
{
    
    /// <summary>
    /// A dictionary that holds a mapping of GUIDs to EntityWrapper instances.
    /// </summary>
    /// <remarks>
    /// This dictionary is used to keep track of the entities in the game, allowing for fast
    /// lookups based on their unique GUID. The keys of the dictionary represent the GUIDs
    /// of the entities, while the values represent the EntityWrapper instances themselves.
    /// </remarks>
    [Unmanaged]
    public Dictionary<Guid, EntityWrapper> EntityIdMap = new();

    /// <summary>
    /// A public boolean field that indicates whether an object has been initialized.
    /// </summary>
    [Unmanaged]
    public bool Initialized;

    /// <summary>
    /// Gets or sets the unique identifier for a world object.
    /// </summary>
    /// <remarks>
    /// The WorldId is a Guid value that uniquely identifies a world object in the system. It is used to differentiate
    /// between different world objects and ensure that operations are performed on the correct objects. This property
    /// can be accessed and modified to get or set the WorldId value.
    /// </remarks>
    [Unmanaged]
    public Guid WorldId;

    /// <summary>
    /// Represents the highest active value in the EntitySystem.
    /// </summary>
    [Unmanaged]
    public int HighestActive;

    /// <summary>
    /// Represents the highest active maximum possible value.
    /// </summary>
    [Unmanaged]
    public int HighestActiveMaxPossible = -1;

    /// <summary>
    /// Gets the collision group for the entity system.
    /// </summary>
    [Unmanaged]
    public readonly CollisionSpecialGroup CollisionGroup;

    /// <summary>
    /// Bridge that notifies the rest of the game about entity events.
    /// </summary>
    [Unmanaged]
    public IEntitySystemBridge Bridge;

    /// <summary>
    /// Handler for world queries such as terrain collision and floor height.
    /// </summary>
    [Unmanaged]
    public IWorldHandler WorldHandler;

    /// <summary>
    /// The maximum number of entities allowed in the EntitySystem.
    /// </summary>
    public readonly int MaxEntities;

    /// <summary>
    /// Represents a component mask for an entity system.
    /// </summary>
    public readonly Component[] Mask;

    /// <summary>
    /// Represents a faction component of an EntitySystem.
    /// </summary>
    public readonly FactionComponent[] FactionComponent;

    /// <summary>
    /// Represents a general component of an EntitySystem.
    /// </summary>
    public readonly GeneralComponent[] General;

    /// <summary>
    /// Represents a public array of controller components.
    /// </summary>
    public readonly ControllerComponent[] ControllerComponent;

    /// <summary>
    /// Represents a drop table component for a list of EntitySystems.
    /// </summary>
    public readonly DropTableComponent[] DropTableComponent;

    /// <summary>
    /// Represents a collection of AggressiveComponents for an EntitySystem.
    /// </summary>
    public readonly AggressiveComponent[] AggressiveComponent;

    /// <summary>
    /// Represents a list of collision components in an EntitySystem.
    /// </summary>
    public readonly CollisionComponent[] CollisionComponent;

    /// <summary>
    /// Represents the statistics component of an EntitySystem.
    /// </summary>
    public readonly StatsComponent[] StatsComponent;

    /// <summary>
    /// Represents the health component of an EntitySystem.
    /// </summary>
    public readonly HealthComponent[] HealthComponent;

    /// <summary>
    /// Represents the interact component of an EntitySystem.
    /// </summary>
    public readonly InteractComponent[] InteractComponent;

    /// <summary>
    /// Represents a component that handles light sources in an EntitySystem.
    /// </summary>
    public readonly LightSourceComponent[] LightSourceComponent;

    /// <summary>
    /// Represents a movable component of an EntitySystem.
    /// </summary>
    public readonly Movable[] Movable;

    /// <summary>
    /// Represents a carrier component of an EntitySystem.
    /// </summary>
    public readonly Carrier[] Carrier;

    /// <summary>
    /// Represents a mesh transform component of an EntitySystem.
    /// </summary>
    public readonly MeshTransformComponent[] MeshTransform;

    /// <summary>
    /// Represents a component for handling texture transforms in an EntitySystem.
    /// </summary>
    public readonly TextureTransformComponent[] TextureTransform;

    /// <summary>
    /// Represents a collection of entities that are affected by knockback forces.
    /// </summary>
    public readonly KnockbackComponent[] Knockback;

    /// <summary>
    /// Represents a public array of StunComponents.
    /// </summary>
    public readonly StunComponent[] Stun;

    /// <summary>
    /// Represents an array of furniture components in an EntitySystem.
    /// </summary>
    public readonly Furniture[] Furniture;

    /// <summary>
    /// Represents a public readonly array of Grouped objects.
    /// </summary>
    public readonly Grouped[] Grouped;

    /// <summary>
    /// What each entity yields when gathered; null for most.
    /// </summary>
    public readonly Gatherable?[] Gatherable;

    /// <summary>
    /// Represents a constructor for the EntitySystem class.
    /// </summary>
    /// <param name="capacity"></param>
    public EntitySystem(int capacity = 1024)
    {
        // Every component array is sized to the same capacity, so one slot index is valid in all
        // of them. The capacity never changes after construction; when all slots are taken,
        // NewEntity returns -1.
        MaxEntities = capacity;
        Mask = new Component[MaxEntities];
        FactionComponent = new FactionComponent[MaxEntities];
        General = new GeneralComponent[MaxEntities];
        ControllerComponent = new ControllerComponent[MaxEntities];
        DropTableComponent = new DropTableComponent[MaxEntities];
        AggressiveComponent = new AggressiveComponent[MaxEntities];
        CollisionComponent = new CollisionComponent[MaxEntities];
        StatsComponent = new StatsComponent[MaxEntities];
        HealthComponent = new HealthComponent[MaxEntities];
        InteractComponent = new InteractComponent[MaxEntities];
        LightSourceComponent = new LightSourceComponent[MaxEntities];
        Movable = new Movable[MaxEntities];
        Carrier = new Carrier[MaxEntities];
        MeshTransform = new MeshTransformComponent[MaxEntities];
        TextureTransform = new TextureTransformComponent[MaxEntities];
        Knockback = new KnockbackComponent[MaxEntities];
        Stun = new StunComponent[MaxEntities];
        Furniture = new Furniture[MaxEntities];
        Grouped = new Grouped[MaxEntities];
        Gatherable = new Gatherable?[MaxEntities];
        // The collision group is created here but only wired to this system in Initialize, so
        // queries on it before Initialize see an uninitialized group.
        CollisionGroup = new CollisionSpecialGroup();
    }

    /// <summary>
    /// Creates an entity system with the default capacity.
    /// </summary>
    public EntitySystem() : this(1024)
    {
    }

    /// <summary>
    /// Represents a list of entity wrappers that can be reused.
    /// </summary>
    /// <remarks>
    /// The EntityReuseList is a collection of entity wrappers that can be reused, as opposed to being disposed and recreated.
    /// It is a useful optimization technique to minimize memory allocation and improve performance in scenarios where entity wrappers can be frequently reused.
    /// </remarks>
    [Unmanaged]
    public List<EntityWrapper> EntityReuseList = new();

    /// <summary>
    /// Unloads all entities associated with the entity system.
    /// </summary>
    public void WorldUnload()
    {
        // Before Initialize runs there is nothing to unload, so this returns early. Masks are left
        // as they are, which allows a later WorldLoad to run the controllers again.
        if (!Initialized)
            return;
        for (var i = 0; i < MaxEntities; i++)
        {
            // Aggressive targets are cleared so that no reference to another entity outlives the
            // world being unloaded.
            if (Mask[i].HasFlags(Component.Aggressive))
                AggressiveComponent[i].Target = null;
            if (Mask[i].HasFlags(Component.Controller))
                ControllerComponent[i].Controller.EntityUnload();
        }
    }

    /// <summary>
    /// Initializes the EntitySystem.
    /// </summary>
    public void Initialize()
    {
        // The collision group setup and each controller's WorldInitialize run only once per
        // system, even when WorldLoad is called several times.
        if (!Initialized)
        {
            CollisionGroup.Initialize(this);
            // World initialize
            for (var i = 0; i < MaxEntities; i++)
                if (Mask[i].HasFlags(Component.Controller))
                    ControllerComponent[i].Controller.WorldInitialize();
        }
        // This is set after the loop, so a controller that calls Initialize again from inside
        // WorldInitialize would repeat the collision setup.
        Initialized = true;
    }

    /// <summary>
    /// Loads the world for the entity system.
    /// </summary>
    public void WorldLoad()
    {
        // Initialize runs first so that controllers already have a collision group and have been
        // through WorldInitialize before their WorldLoad is called.
        Initialize();
        // World load
        for (var i = 0; i < MaxEntities; i++)
            if (Mask[i].HasFlags(Component.Controller))
                ControllerComponent[i].Controller.WorldLoad();
    }

    /// <summary>
    /// Removes an entity from the EntitySystem.
    /// </summary>
    /// <param name="id">The ID of the entity to be removed.</param>
    /// <param name="removeInfo">The reason for removal.</param>
    public void RemoveEntity(int id, EntityRemoveInfo removeInfo = default)
    {
        // The mask is read once at the start. The later checks use this snapshot, so flags that
        // callbacks clear during removal do not skip cleanup steps.
        var mask = Mask[id];
        // Guarding on the mask makes removal idempotent. Recursive paths, such as a carried entity
        // deleting itself while its carrier is being removed, can reach here a second time.
        if (mask == Component.None) //  If the entity was already removed, no need to calculate more than that
            return;
        // Dispose auras
        General[id].DisposeAuras(removeInfo);
        // EntityUnload runs before OnRemove, so the controller tears down its world links while
        // the components are still intact.
        if (mask.HasFlags(Component.Controller))
        {
            ControllerComponent[id].Controller.EntityUnload();
            ControllerComponent[id].Controller.OnRemove(removeInfo);
        }
        // Removal from the collision group uses IncId rather than the slot, because a slot can be
        // reused by a newer entity with a different IncId.
        if (mask.HasFlags(Component.Collision))
            CollisionGroup.Remove(General[id].IncId);
        // Detach from its carrier - carry will remove them from the carrier
        // UNLESS on map change
        if (mask.HasFlags(Component.Carrier))
        {
            // Unloading or leaving the simulation deletes the carried entity along with its
            // carrier. Any other reason, such as death, only drops it.
            var removeType = removeInfo.RemoveType;
            var deleteCarriedEntirely = removeType is EntityRemoveType.Unloaded or EntityRemoveType.RemoveFromSimulation;
            if (deleteCarriedEntirely)
            {
                // The carried entity is removed together with its carrier.
                var carried = General[id].Wrapper.CarriedEntity;
                if (carried != null)
                {
                    // The carried link is cleared before Delete. Otherwise deleting the carried
                    // entity would detach back into this carrier and recurse.
                    General[id].Wrapper.CarriedId = null; // Prevents a loop
                    carried.Delete(removeInfo);
                }
            }
            else
                // Item was dropped from carrier (died for example)
                SharedEntitySystemController.Detach(General[id].Wrapper);
        }
        else if (Carrier[id].CarriedId != null)
        {
            // Ah this shouldnt happen
            WarningHelper.Warning("RemoveEntity: Entity " + General[id].Name +  " has a CarriedId but it is not set as a carrier!");
            // A slot without the Carrier flag should never hold a CarriedId. The stray value is
            // cleared so that later carrier lookups cannot follow it.
            CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(this, id, null);
        }

        // A default Guid means the entity was never registered or was already unregistered, so the
        // bridge is not notified a second time.
        var entityId = General[id].Id;
        if (entityId != default)
        {
            Bridge.OnEntityRemove(General[id].Wrapper, removeInfo);
            EntityIdMap.Remove(entityId);
            // Clearing the Id prevents a later lookup of the old Guid from landing on this slot
            // once it has been reused.
            General[id].Id = default;
        }

        // When this entity was being carried, its carrier is detached so that it does not keep a
        // CarriedId pointing to a removed entity.
        var carrier = GetEntityById(Movable[id].CarrierId);
        if (carrier != null)
            // Carrier detach with no destroy
            SharedEntitySystemController.Detach(carrier);
        Movable[id].CarrierId = null;
        
        // The controller and AI references are dropped last, because the earlier steps still call
        // the controller.
        if (mask.HasFlags(Component.Controller))
        {
            // Free resources related to the controller
            ControllerComponent[id].Controller = null;
            ControllerComponent[id].Ai = null;
        }

        // Clearing the mask frees the slot for NewEntity. The wrapper is then flagged so that
        // holders of the old wrapper can see that it is stale.
        Mask[id] = Component.None;
        General[id].Wrapper.Removed = true;
    }

    /// <summary>
    /// Clears all entities from the entity system.
    /// </summary>
    public void Clear()
    {
        // The collision group and the id map are wiped in bulk before the loop. This is why the
        // loop does not call RemoveEntity, which would look up both of them for each entity.
        CollisionGroup.Clear();
        EntityIdMap.Clear();
        var removeInfo = new EntityRemoveInfo
        {
            RemoveType = EntityRemoveType.ChangingWorld
        };
        // Unlike RemoveEntity, this path never calls Bridge.OnEntityRemove and never deletes
        // carried entities: the whole world is being swapped out.
        for (var i = 0; i < MaxEntities; i++)
        {
            if (Mask[i] == Component.None)
                continue;
            if (Mask[i].HasFlags(Component.Controller))
            {
                var controller = ControllerComponent[i].Controller;
                // The null-conditional calls tolerate a slot that has the Controller flag but
                // whose controller was already released.
                controller?.EntityUnload();
                controller?.OnRemove(removeInfo);
            }
            Mask[i] = Component.None;
            General[i].Id = default;
            General[i].Wrapper.Removed = true;
            General[i].DisposeAuras();

            // Removed parent-child relationship without destroying the child entities
            // because we intend to use those child entities again in the map. Otherwise,
            // they would be sent to the carrier's DisposeAfter method.
            CaldemexPlayerDebuggerHelper.Entity_Set_CarriedId(this, i, null);
            // The carrier and carried links are cut on both sides so that reused slots start
            // without stale links.
            Movable[i].CarrierId = null;
            ControllerComponent[i].Controller = null;
            ControllerComponent[i].Ai = null;
        }
    }

    /// <summary>
    /// Returns the index of a newly entity created in the entity system.
    /// </summary>
    /// <returns>The index of the new entity.</returns>
    public int NewEntity()
    {
        // This is a linear first-fit search, so freed low slots are reused first. That keeps
        // HighestActiveMaxPossible and the per-frame loop bounds small.
        for (var i = 0; i < MaxEntities; i++)
        {
            if (Mask[i] != Component.None)
                continue;
            // A newly added entity has only the general component.
            Mask[i] = Component.General;
            // Initial DisposeAuras - allows calling right after NewEntity
            General[i].DisposeAuras();
            // GravityScale starts at 1 so that new entities fall by default. StandingOnEntityId
            // starts at -1, meaning "standing on no entity", because slot 0 is a valid entity.
            General[i].GravityScale = 1f;
            General[i].StandingOnEntityId = -1;
            // Each use of a slot gets a new wrapper. A wrapper held from an earlier occupant keeps
            // Removed = true and is never handed to the new entity.
            General[i].Wrapper = new EntityWrapper(i, this);
            // IncId comes from a global counter, which gives a stable identity that a reused slot
            // index cannot provide. Standing-on checks compare it to detect a replaced entity.
            General[i].IncId = SharedGlobals.IncId++;

            // This only ever grows here. UpdateAll shrinks it back to the real highest active
            // slot.
            if (HighestActiveMaxPossible < i)
                HighestActiveMaxPossible = i;

            return i;
        }

        return -1;
    }

    /// <summary>
    /// Creates a new entity and returns its wrapper, or null if there is no free slot.
    /// </summary>
    public EntityWrapper? NewEntityWrapper()
    {
        // A full system returns null here instead of an invalid wrapper.
        var id = NewEntity();
        if (id < 0)
            return null;
        return GetWrapper(id);
    }

    /// <summary>
    /// Get the EntityWrapper object associated with the given GUID.
    /// </summary>
    /// <param name="guid">The GUID of the entity.</param>
    /// <returns>The EntityWrapper object or null if not found.</returns>
    public EntityWrapper? GetEntityById(Guid? guid)
    {
        // A null Guid, which is how an empty CarrierId or CarriedId is stored, resolves to null
        // without touching the map.
        if (guid == null)
            return null;
        if (EntityIdMap.TryGetValue((Guid) guid, out var entityWrapper))
            return entityWrapper;
        return null;
    }

    /// <summary>
    /// Retrieves the EntityWrapper object associated with the given ID.
    /// </summary>
    /// <param name="id">The ID of the entity.</param>
    /// <returns>The EntityWrapper object or null if not found.</returns>
    public EntityWrapper? GetEntityById(Guid id)
    {
        if (EntityIdMap.TryGetValue(id, out var entityWrapper))
            return entityWrapper;
        return null;
    }

    /// <summary>
    /// Retrieves the index of the entity by its ID.
    /// </summary>
    /// <param name="guid">The ID of the entity.</param>
    /// <returns>The index of the entity, or -1 if the entity does not exist.</returns>
    public int GetEntityIndexById(Guid? guid)
    {
        if (guid == null)
            return -1;
        // This returns the slot index (Eid), not the Guid. The index is only valid while the
        // entity stays registered.
        if (EntityIdMap.TryGetValue((Guid) guid, out var entityWrapper))
            return entityWrapper.Eid;
        return -1;
    }

    /// <summary>
    /// Retrieves a list of all entity wrappers.
    /// </summary>
    /// <returns>List of all entity wrappers.</returns>
    public List<EntityWrapper> GetEntityWrappersList()
    {
        // This should return all entities, since we want to check for removal.
        var lst = new List<EntityWrapper>();
        // The loop is bounded by HighestActiveMaxPossible, the upper bound that includes entities
        // created since the last update, so no newly added entity is missed.
        for (var i = 0; i <= HighestActiveMaxPossible; i++)
            if (Mask[i] > 0)
                lst.Add(General[i].Wrapper);
        return lst;
    }

    /// <summary>
    /// Represents an enumerator for iterating over the entities in the EntitySystem.
    /// </summary>
    public struct EntityEnumerator
    {
        /// <summary>
        /// This is a struct enumerator usable with foreach without allocating. It walks slots below
        /// _max and skips free ones.
        /// </summary>
        private readonly EntitySystem _entitySystem;
        private readonly int          _max;
        private          int          _index;

        /// <summary>
        /// Creates an enumerator over the entity slots below the given bound.
        /// </summary>
        public EntityEnumerator(EntitySystem entitySystem, int max)
        {
            _entitySystem = entitySystem;
            _max = max;
            _index = -1;
        }

        /// <summary>
        /// Returns an enumerator to iterate over the entities in the EntitySystem.
        /// </summary>
        public readonly EntityEnumerator GetEnumerator() => this;

        /// <summary>
        /// Gets the current entity in the enumeration.
        /// </summary>
        /// <value>
        /// The current entity in the enumeration.
        /// </value>
        public readonly EntityWrapper Current => _entitySystem.General[_index].Wrapper;

        /// <summary>
        /// Move to the next item of the enumerator.
        /// </summary>
        public bool MoveNext()
        {
            // The mask is checked on each step, so entities removed during iteration are skipped.
            // A slot filled during iteration is yielded if it lies ahead of the cursor and below
            // _max.
            for (var i = _index + 1; i < _max; ++i)
            {
                if (_entitySystem.Mask[i] == Component.None)
                    continue;

                _index = i;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the <see cref="EntityEnumerator"/>.
        /// </summary>
        public void Reset() => _index = -1;
    }

    /// <inheritdoc cref="GetEntityWrappersList"/>
    public EntityEnumerator GetEntityWrappersPreUpdate() => new(this, MaxEntities);

    /// <inheritdoc cref="GetEntityWrappersList"/>
    public EntityEnumerator GetEntityWrappers() => new(this, HighestActiveMaxPossible + 1);

    /// <summary>
    /// Updates all entities in the EntitySystem.
    /// </summary>
    /// <param name="gameTime">The time elapsed since the last update.</param>
    public void UpdateAll(GameTime gameTime)
    {
        // A capacity of 0 would make the loops below meaningless, so the update exits right away.
        if (MaxEntities == 0) // Nothing to do
            return;

        double dt = gameTime.ElapsedGameTime.TotalSeconds;
        float fdt = (float) dt;

        #region General Updates (entity components & map objects)

        // The first pass runs up to the possibly stale upper bound and recomputes HighestActive as
        // one past the last used slot. Later passes use HighestActive, which is tighter.
        for (var i = 0; i <= HighestActiveMaxPossible; i++)
        {
            if (Mask[i] == Component.None)
                continue;

            ref var general = ref General[i];
            // After the loop this holds last used slot + 1. With slots 0 and 5 in use it ends at
            // 6, and HighestActiveMaxPossible becomes 5.
            HighestActive = i + 1;

            // The frame delta is stored on each entity because later passes and PostUpdate read
            // Fdt from General instead of from gameTime.
            general.Dt = dt;
            general.Fdt = fdt;

            // General entity updates
            general.Update();

            var auras = general.Auras;
            if (auras != null)
                SharedEntityAuraManager.UpdateAuras(general.Wrapper, fdt, auras);
        }

        // If every slot is free, HighestActive keeps its old value, because it is only written for
        // used slots.
        HighestActiveMaxPossible = HighestActive - 1;

        // Get rid of entities that are too deep
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] == Component.None)
                continue;
            // Entities that fall below Z = -960 are removed with the default remove info, which
            // handles the case of falling out of the world.
            if (General[i].Position.Z <= -960f)
                RemoveEntity(i);
        }

        // Stun
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(Component.Stun))
                continue;
            // A stun with no time left is cleared before it is counted down. The flag therefore
            // drops one frame after the duration reaches 0 or below.
            if (Stun[i].StunDuration <= 0)
            {
                Mask[i].RemoveFlag(Component.Stun);
                continue;
            }

            Stun[i].StunDuration -= General[i].Fdt;
            // Zeroing acceleration every stunned frame cancels any input movement. Velocity is
            // left untouched, so existing momentum and knockback still apply.
            General[i].Acceleration = Vector3.Zero;
        }

        // Put entities in quadtree
        CollisionGroup.Update(this, fdt);

        // Entity controller update
        for (var i = 0; i < HighestActive; i++)
        {
            // Stunned entities skip both the controller update and the AI update for the frame.
            if (!Mask[i].HasFlags(Component.Controller) || Mask[i].HasFlags(Component.Stun))
                continue;
            ControllerComponent[i].Controller.Update(gameTime);
            ControllerComponent[i].Ai?.Update(gameTime);
        }

        // Velocity carried over from the entities being stood on must be known before acceleration
        // and collision use ExtraVelocity.
        UpdateExtraVelocities();

        // Acceleration
        for (var i = 0; i < HighestActive; i++)
        {
            // Free slots and immovable entities skip acceleration entirely.
            if (Mask[i] <= 0 || General[i].Immovable)
                continue;
            
            var acceleration = General[i].Acceleration;
            if (acceleration == Vector3.Zero)
                continue;
            
            // Thrown entities ignore acceleration while gravity acts on them.
            if (Mask[i].HasFlags(Component.Movable) && Movable[i].IsThrown)
            {
                // While gravity acts (GravityScale not 0), a thrown entity ignores its own
                // acceleration. Once gravity is off, the throw state is cleared and normal
                // acceleration resumes.
                if (General[i].GravityScale != 0)
                    continue;
                Movable[i].IsThrown = false;
            }
            var scale = General[i].AccelerationScale;
            if (Mask[i].HasFlags(Component.Collision))
            {
                var inRest = CollisionComponent[i].InRest;
                var heightFromFloor = General[i].HeightFromFloor;
                // Tile and speed modifiers apply only when the entity is moving (InRest 0) and on
                // or within 0.1 of the floor. Airborne entities use the plain AccelerationScale.
                if (inRest == 0 && heightFromFloor <= 0.1f)
                {
                    var position = General[i].Position;
                    var tileBoost = WorldHandler.GetTileAccelerationBoost(position.ToVector2());
                    // Only player-faction entities gain from positive tile boosts and the road
                    // bonus. Everyone else is clamped to 0 or below, so tiles can only slow them.
                    if (Mask[i].HasFlag(Component.Faction) &&
                        FactionComponent[i].FactionMask.HasFlag(FactionMask.Player))
                        tileBoost += Bridge.GetWorldStatsValue("WorldStats_RoadMovementBonus");
                    else
                        tileBoost = MathF.Min(tileBoost, 0);

                    if (Mask[i].HasFlags(Component.Stats))
                    {
                        var stats = StatsComponent[i].Stats;

                        scale *= stats.Get("MovementSpeed");

                        var slow = stats.Get("status:slow");
                        // Slow status weakens negative tile boosts only. For example, tileBoost
                        // -0.5 with slow 0.4 gives -0.5 * 0.6 = -0.3, so slowed entities lose less
                        // speed on bad tiles.
                        if (tileBoost < 0 && slow > 0)
                            tileBoost *= 1 - slow.Limit0To1();
                    }

                    // The boost is a relative factor: a boost of 0.25 multiplies acceleration by
                    // 1.25, and -1 cancels it completely.
                    scale *= 1 + tileBoost;
                }
            }
            General[i].Velocity += acceleration * scale * General[i].Fdt;
        }

        // Entity knockback velocity
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(Component.Knockback) || General[i].Immovable)
                continue;
            // During knockback the knockback velocity overwrites velocity, so acceleration added
            // above is discarded for that frame.
            if (Knockback[i].KnockbackDuration > 0)
                General[i].Velocity = Knockback[i].KnockbackVelocity;
            // The duration is counted down after it is applied, so a knockback with a positive
            // duration acts for at least one frame.
            Knockback[i].KnockbackDuration -= General[i].Fdt;
            if (Knockback[i].KnockbackDuration <= 0)
                Mask[i].RemoveFlag(Component.Knockback);
        }

        // Collision 
        CollisionChecks();

        // Carried entities position, enemy plugins, and post update
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] <= 0)
                continue;

            // Immovable entities are never integrated. Anything they carry is still pinned to
            // them, and their quadtree entry is refreshed.
            if (General[i].Immovable)
            {
                // Sets carried entity position as this one's
                if (Mask[i].HasFlags(Component.Carrier))
                {
                    var carriedIndex = GetEntityIndexById(Carrier[i].CarriedId);
                    if (carriedIndex >= 0)
                    {
                        // A carried position is the carrier position plus the carrier's offset
                        // plus the carried entity's own offset.
                        General[carriedIndex].Position = General[i].Position + Carrier[i].Offset + Movable[carriedIndex].Offset;
                        if (Mask[carriedIndex].HasFlags(Component.Collision))
                            CollisionGroup.UpdatePositionAndVelocity(General[carriedIndex].Wrapper);
                    }
                }

                // Update position for collision calculations
                if (Mask[i].HasFlags(Component.Collision))
                    CollisionGroup.UpdatePositionAndVelocity(General[i].Wrapper);
            }
            else if (Mask[i].HasFlags(Component.Movable) && Movable[i].CarrierId != null)
            {
                // Carried entities skip PostUpdate (no gravity and no integration), but still
                // refresh their floor height so they land correctly when dropped.
                UpdateFloorHeight(i);

                // Carried entity updates position inside PostUpdate
                // and has the carrier's relevant info updated.
                UpdateCarriedEntityPosition(i);
            }
            else
            {
                // PostUpdate moves this entity before the carried entity is placed, so the carried
                // entity follows the carrier's new position in the same frame.
                PostUpdate(i);
                // Carried entity updates position inside PostUpdate
                UpdateCarriedEntityPosition(i);
                if (Mask[i].HasFlags(Component.Collision))
                    CollisionGroup.UpdatePositionAndVelocity(General[i].Wrapper);
            }
        }

        // Enemy plugins
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i].HasFlags(Component.Aggressive))
                AggressiveComponent[i].Update(General[i].Wrapper);
        }

        // Entities without health
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i].HasFlags(Component.Health))
            {
                // An entity with 0 or less health is removed unless its controller's OnOutOfHealth
                // returns false, which keeps it alive.
                if (HealthComponent[i].Health <= 0)
                {
                    var remove = true;
                    if (Mask[i].HasFlags(Component.Controller))
                        remove = ControllerComponent[i].Controller.OnOutOfHealth(null);
                    if (remove)
                        RemoveEntity(i, new EntityRemoveInfo
                        {
                            RemoveType = EntityRemoveType.OutOfHealth
                        });
                }

                // This timer clamps at 0 instead of going negative, so callers can test for > 0.
                if (HealthComponent[i].InvincibiltyTimer > 0)
                    HealthComponent[i].InvincibiltyTimer -= General[i].Fdt;
                else
                    HealthComponent[i].InvincibiltyTimer = 0;
            }

            if (Mask[i].HasFlags(Component.Stats))
            {
                var stats = StatsComponent[i].Stats;
                // Energy regenerates only for a positive EnergyRegeneration and is capped at the
                // Energy stat. Energy already above the cap is pulled down once regeneration runs.
                if (stats.TryGet("EnergyRegeneration", out var regen) && regen > 0)
                {
                    ref var energy = ref StatsComponent[i].Energy;
                    energy += regen * General[i].Fdt;

                    var maxEnergy = stats.Get("Energy");
                    if (energy > maxEnergy)
                        energy = maxEnergy;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Updates the carried entity position.
    /// </summary>
    /// <param name="i">The entity ID.</param>
    public void UpdateCarriedEntityPosition(int i)
    {
        if (!Mask[i].HasFlags(Component.Carrier))
            return;
        ref var carrier = ref Carrier[i];
        var carriedIndex = GetEntityIndexById(carrier.CarriedId);
        if (carriedIndex >= 0)
        {
            // The carried entity's CarrierId must point back to this carrier. When it does not,
            // the link is either given up or taken over below.
            var expectCarrierId = Movable[carriedIndex].CarrierId != General[i].Id;
            if (expectCarrierId)
            {
                // Ignore the case where the possible carrier is actually
                // the carried entity's carrier
                var possibleCarrier = GetEntityIndexById(Movable[carriedIndex].CarrierId);
                // If another carrier really holds the entity, that claim wins and this carrier
                // drops its CarriedId, so two carriers never move the same entity.
                var isBeingCarried = possibleCarrier >= 0 && Mask[possibleCarrier].HasFlags(Component.Carrier) &&
                                     Carrier[possibleCarrier].CarriedId == General[carriedIndex].Id;
                if (isBeingCarried)
                {
                    carrier.CarriedId = null;
                    return;
                }
                
                // Warn and take over the carried entity
                WarningHelper.Warning($"{General[i].Wrapper} was set as carrying {General[carriedIndex].Wrapper} but the target had CarrierId '{Movable[carriedIndex].CarrierId}'. Adjusting its carrier id.");
                // Otherwise this carrier is the only claimant, and the back-link is repaired to
                // point at it.
                Movable[carriedIndex].CarrierId = General[i].Id;
            }

            var mask = Mask[carriedIndex];
            
            // Position is in the carrier height
            General[carriedIndex].Position = General[i].Position + carrier.Offset + Movable[carriedIndex].Offset;

            if (mask.HasFlags(Component.Collision))
                CollisionGroup.UpdatePositionAndVelocity(General[carriedIndex].Wrapper);
        }
    }

    /// <summary>
    /// Executes a single physics step for an entity with the given entity ID.
    /// </summary>
    /// <param name="entityId">The ID of the entity.</param>
    /// <param name="dt">The deltaTime.</param>
    public void SinglePhysicsStep(int entityId, float dt)
    {
        // Advances a single entity by dt outside UpdateAll: update, acceleration, knockback, two
        // collision passes and post-update. Stun, controller updates and extra-velocity
        // propagation are not run here.
        var id = entityId;
        var mask = Mask[id];

        if (mask == Component.None)
            return;

        ref var general = ref General[id];
        if (general.Immovable)
            return;

        general.Dt = dt;
        general.Fdt = dt;
        general.Update();
        // Acceleration
        var acceleration = General[id].Acceleration;
        if (acceleration != Vector3.Zero)
        {
            var scale = general.AccelerationScale;
            if (mask.HasFlags(Component.Collision))
            {
                var inRest = CollisionComponent[id].InRest;
                var heightFromFloor = general.HeightFromFloor;
                if (inRest == 0 && heightFromFloor <= 0.1f)
                {
                    // Unlike UpdateAll, this path does not reduce negative tile boosts by the slow
                    // status.
                    if (mask.HasFlags(Component.Stats))
                        scale *= StatsComponent[id].Stats.Get("MovementSpeed");

                    var position = general.Position;
                    var tileBoost = WorldHandler.GetTileAccelerationBoost(position.ToVector2());
                    if (Mask[id].HasFlag(Component.Faction) && FactionComponent[id].FactionMask.HasFlag(FactionMask.Player))
                        tileBoost += Bridge.GetWorldStatsValue("WorldStats_RoadMovementBonus");
                    else
                        tileBoost = MathF.Min(tileBoost, 0);
                    
                    
                    scale *= 1 + tileBoost;
                }
            }
            general.Velocity += acceleration * scale * general.Fdt;
        }

        // Entity knockback velocity
        if (mask.HasFlags(Component.Knockback) && !general.Immovable)
            if (Knockback[id].KnockbackDuration > 0)
                general.Velocity = Knockback[id].KnockbackVelocity;
        // Collision 
        if (mask.HasFlags(Component.Collision))
        {
            ref var collision = ref CollisionComponent[id];
            var collisionGroup = CollisionGroup;

            // Calculate the current frame velocity based on the available velocities.
            // Check two kinds of collision, the second is to update the velocity for the carried entity (collision 
            // will need that adjustment). The player itself calls their controller in the middle of the whole update
            // process, and does not use the Body component here. However, let's make sure it respects the
            // player's movement velocity when carried by an imaginary entity. 
            for (var c = 0; c < 2; c++)
            {
                ref var velocity = ref general.Velocity;
                Vector3 minVelocity, extraVelocity;
                // A carried entity collides using its carrier's velocity, and the result is
                // written back through the ref into the carrier's velocity.
                var carrier = mask.HasFlags(Component.Movable) ? GetEntityById(Movable[id].CarrierId) : null;
                if (carrier != null)
                {
                    ref var generalCarrier = ref General[carrier.Eid];
                    velocity = ref generalCarrier.Velocity;
                    extraVelocity = generalCarrier.ExtraVelocity;
                }
                else
                    extraVelocity = general.ExtraVelocity;
                // Collision works on total motion (own velocity plus velocity inherited from what
                // the entity stands on). The extra part is subtracted again afterwards.
                minVelocity = velocity + extraVelocity;

                // Update InRest flag
                if (minVelocity == Vector3.Zero || minVelocity.LengthSquared() < 0.0001f)
                {
                    if (collision.InRest > 0)
                    {
                        collision.InRest = 2;
                        break;
                    }
                    if (c == 1)
                        collision.InRest = 1;
                }
                else
                    collision.InRest = 0;

                // In quadratic collision, we are cheating and actually extending the collision to check if they're touching,
                // and if so, go back to the original position.
                ref var positionBefore2D = ref Unsafe.As<Vector3, Vector2>(ref general.Position);

                CollisionShape additionalShape;
                if (!collision.NoEntityCollision)
                {
                    var extendedPosition = positionBefore2D;
                    // The probe position adds extraVelocity a second time on top of minVelocity,
                    // which already includes it, so the probe reaches further than the actual
                    // motion would.
                    extendedPosition.X += (minVelocity.X + extraVelocity.X) * general.Fdt;
                    extendedPosition.Y += (minVelocity.Y + extraVelocity.Y) * general.Fdt;
                    collisionGroup.CheckEntityCollision(
                        general.Wrapper,
                        ref positionBefore2D,
                        ref minVelocity,
                        extendedPosition,
                        general.Position.Z,
                        collision.CollisionGroupMask,
                        collision.NoCollisionGroupMask,
                        collision.Shape
                    );
                }

                if (!collision.NoTerrainCollision)
                {
                    var extendedPositionTerrain = positionBefore2D;
                    extendedPositionTerrain.X += (minVelocity.X + extraVelocity.X) * general.Fdt;
                    extendedPositionTerrain.Y += (minVelocity.Y + extraVelocity.Y) * general.Fdt;
                    WorldHandler.CheckTerrainCollision(
                        general.Wrapper,
                        ref positionBefore2D,
                        ref minVelocity,
                        extendedPositionTerrain,
                        general.Position.Z,
                        collision.CollisionGroupMask,
                        collision.Shape);
                }

                additionalShape = collision.AdditionalCollisionShape;
                if (additionalShape != null)
                {
                    // Extended position
                    var extendedPosition = positionBefore2D;

                    // Other shape
                    var positionOffset = collision.AdditionalCollisionShapeOffset;
                    var framePositionOffset = positionOffset.ToVector2();
                    // The extra shape is tested at position plus offset. The offset is removed
                    // again afterwards, so any push applied to the shape moves the entity itself.
                    extendedPosition += positionOffset.ToVector2();

                    if (!collision.NoEntityCollision)
                        collisionGroup.CheckEntityCollision(
                            general.Wrapper,
                            ref extendedPosition,
                            ref minVelocity,
                            general.GetNextPosition(extendedPosition),
                            general.Position.Z + positionOffset.Z,
                            collision.CollisionGroupMask,
                            collision.NoCollisionGroupMask,
                            additionalShape
                        );

                    if (!collision.NoTerrainCollision)
                        WorldHandler.CheckTerrainCollision(
                            general.Wrapper,
                            ref extendedPosition,
                            ref minVelocity,
                            general.GetNextPosition(extendedPosition),
                            general.Position.Z + positionOffset.Z,
                            collision.CollisionGroupMask,
                            additionalShape);

                    // Subtract offsets again
                    positionBefore2D = extendedPosition - framePositionOffset;
                }

                // Subtract extra velocity again
                velocity = minVelocity - extraVelocity;
            }
        }

        #region Post-process

        // Carried entities should have the same velocity magnitude, but don't acknowledge
        // pits and slopes.
        if (Mask[id].HasFlags(Component.Movable) && Movable[id].CarrierId != null)
        {
            UpdateFloorHeight(id);
            return;
        }

        PostUpdate(id);
        if (Mask[id].HasFlags(Component.Carrier))
        {
            var carriedId = GetEntityIndexById(Carrier[id].CarriedId);
            if (carriedId >= 0)
            {
                var carriedMask = Mask[carriedId];
                // Position is in the carrier height
                General[carriedId].Position = General[id].Position + Carrier[id].Offset + Movable[carriedId].Offset;
                if (carriedMask.HasFlags(Component.Collision))
                    CollisionGroup.UpdatePositionAndVelocity(General[carriedId].Wrapper);
            }
        }

        if (Mask[id].HasFlags(Component.Collision))
            CollisionGroup.UpdatePositionAndVelocity(General[id].Wrapper);

        #endregion
    }

    /// <summary>
    /// Performs collision checks for all entities.
    /// </summary>
    private void CollisionChecks()
    {
        // Check collisions twice to get the real velocity
        for (var c = 0; c < 2; c++)
        {
            var collisionGroup = CollisionGroup;
            for (var i = 0; i < HighestActive; i++)
            {
                if (!Mask[i].HasFlags(Component.Collision) || General[i].Immovable)
                    continue;

                ref var general = ref General[i];
                ref var collision = ref CollisionComponent[i];

                // Calculate the current frame velocity based on the available velocities.
                ref var velocity = ref general.Velocity;
                Vector3 minVelocity, extraVelocity;
                var carrier = Mask[i].HasFlags(Component.Movable) ? GetEntityById(Movable[i].CarrierId) : null;
                if (carrier != null)
                {
                    ref var generalCarrier = ref General[carrier.Eid];
                    velocity = ref generalCarrier.Velocity;
                    extraVelocity = generalCarrier.ExtraVelocity;
                }
                else
                    extraVelocity = general.ExtraVelocity;
                minVelocity = velocity + extraVelocity;

                // Update InRest flag
                if (minVelocity == Vector3.Zero || minVelocity.LengthSquared() < 0.0001f)
                {
                    if (collision.InRest > 0)
                    {
                        collision.InRest = 2;
                        // Continue, not break: an entity at rest is skipped but the loop goes on
                        // with the others.
                        continue;
                    }

                    if (c == 1)
                        collision.InRest = 1;
                }
                else
                    collision.InRest = 0;

                // In quadratic collision, we are cheating and actually extending the collision to check if they're touching,
                // and if so, go back to the original position.
                ref var positionBefore2D = ref Unsafe.As<Vector3, Vector2>(ref general.Position);

                CollisionShape additionalShape;
                if (!collision.NoEntityCollision)
                {
                    var extendedPosition = positionBefore2D;
                    extendedPosition.X += (minVelocity.X + extraVelocity.X) * general.Fdt;
                    extendedPosition.Y += (minVelocity.Y + extraVelocity.Y) * general.Fdt;
                    collisionGroup.CheckEntityCollision(
                        general.Wrapper,
                        ref positionBefore2D,
                        ref minVelocity,
                        extendedPosition,
                        general.Position.Z,
                        collision.CollisionGroupMask,
                        collision.NoCollisionGroupMask,
                        collision.Shape
                    );
                }

                if (!collision.NoTerrainCollision)
                {
                    var extendedPositionTerrain = positionBefore2D;
                    extendedPositionTerrain.X += (minVelocity.X + extraVelocity.X) * general.Fdt;
                    extendedPositionTerrain.Y += (minVelocity.Y + extraVelocity.Y) * general.Fdt;
                    WorldHandler.CheckTerrainCollision(
                        general.Wrapper,
                        ref positionBefore2D,
                        ref minVelocity,
                        extendedPositionTerrain,
                        general.Position.Z,
                        collision.CollisionGroupMask,
                        collision.Shape);
                }

                additionalShape = collision.AdditionalCollisionShape;
                if (additionalShape != null)
                {
                    // Extended position
                    var extendedPosition = positionBefore2D;

                    // Other shape
                    var positionOffset = collision.AdditionalCollisionShapeOffset;
                    var framePositionOffset = positionOffset.ToVector2();
                    extendedPosition += positionOffset.ToVector2();

                    if (!collision.NoEntityCollision)
                        collisionGroup.CheckEntityCollision(
                            general.Wrapper,
                            ref extendedPosition,
                            ref minVelocity,
                            general.GetNextPosition(extendedPosition),
                            general.Position.Z + positionOffset.Z,
                            collision.CollisionGroupMask,
                            collision.NoCollisionGroupMask,
                            additionalShape
                        );

                    if (!collision.NoTerrainCollision)
                        WorldHandler.CheckTerrainCollision(
                            general.Wrapper,
                            ref extendedPosition,
                            ref minVelocity,
                            general.GetNextPosition(extendedPosition),
                            general.Position.Z + positionOffset.Z,
                            collision.CollisionGroupMask,
                            additionalShape);

                    // Subtract offsets again
                    positionBefore2D = extendedPosition - framePositionOffset;
                }

                // Subtract extra velocity again
                velocity = minVelocity - extraVelocity;
            }
        }
    }
    /// <summary>
    /// Updates the extra velocity for all entities in the system.
    /// </summary>
    /// <remarks>
    /// Extra velocity is updated for entities that are not null, not immovable, and have
    /// a valid standing entity. Velocity is only updated if the height from the floor
    /// is zero or less and the extra velocity has not yet been updated.
    /// </remarks>
    private void UpdateExtraVelocities()
    {
        // Velocity passes up through chains of standing entities. The UpdatedExtraVelocity guard
        // means each entity adds its support's velocity only once.
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] > 0 &&
                !General[i].Immovable &&
                General[i].StandingOnEntityId >= 0 &&
                General[i].HeightFromFloor <= 0 &&
                !General[i].UpdatedExtraVelocity)
                UpdateExtraVelocity(i);
        }
    }

    /// <summary>
    /// Updates the extra velocity for a given entity.
    /// </summary>
    /// <param name="i">The index of the entity.</param>
    /// <remarks>
    /// This method updates the extra velocity for the entity by checking the current entity's
    /// mask value and recursively updating the extra velocity for the standing entity if the conditions are met.
    /// If the extra velocity is updated, the method adds the standing entity's velocity to the extra velocity.
    /// </remarks>
    private void UpdateExtraVelocity(int i)
    {
        if (Mask[i] > 0 &&
            !General[i].Immovable &&
            General[i].StandingOnEntityId >= 0 &&
            General[i].HeightFromFloor <= 0 &&
            !General[i].UpdatedExtraVelocity)
        {
            // The support is resolved first, so a stack A on B on C adds C's velocity to B before
            // B's total is added to A.
            UpdateExtraVelocity(General[i].StandingOnEntityId);
            General[i].UpdatedExtraVelocity = true;
            // ExtraVelocity is added to, not replaced, so it must be reset elsewhere each frame
            // for the total not to keep growing.
            General[i].ExtraVelocity += General[General[i].StandingOnEntityId].Velocity +
                                        General[General[i].StandingOnEntityId].ExtraVelocity;
        }
    }

    /// <summary>
    /// Retrieves a list of entities by their name.
    /// </summary>
    /// <param name="name">The name of the entities to retrieve.</param>
    /// <returns>A list of entity wrappers with the specified name.</returns>
    public List<EntityWrapper> GetEntitiesByName(string name)
    {
        var l = new List<EntityWrapper>();
        // The scan is bounded by HighestActive from the last update, so entities created after
        // that update are not found here. GetEntityByName scans every slot instead.
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] <= 0)
                continue;
            if (General[i].Name != name)
                continue;

            l.Add(General[i].Wrapper);
        }

        return l;
    }

    /// <summary>
    /// Retrieves an entity by its name.
    /// </summary>
    /// <param name="name">The name of the entity to retrieve.</param>
    /// <returns>The entity wrapper of the entity with the specified name, or null if not found.</returns>
    public EntityWrapper? GetEntityByName(string name)
    {
        for (var i = 0; i < MaxEntities; i++)
        {
            if (Mask[i] <= 0)
                continue;
            if (General[i].Name != name)
                continue;

            return GetWrapper(i);
        }

        return null;
    }

    /// <summary>
    /// Removes all entities from the EntitySystem that match the specified component mask.
    /// </summary>
    /// <param name="mask">The component mask to filter the entities.</param>
    /// <param name="removeInfo">The reason for removal.</param>
    public void RemoveAll(Component mask, EntityRemoveInfo removeInfo)
    {
        for (var i = 0; i < MaxEntities; i++)
            if ((Mask[i] & mask) > 0)
                RemoveEntity(i, removeInfo);
    }

    /// <summary>
    /// Calculates the highest entity height at the given point.
    /// </summary>
    /// <param name="point">The point at which to calculate the entity height.</param>
    /// <param name="max">The maximum height allowed.</param>
    /// <param name="checkingEntity">The entity for which to check the height.</param>
    /// <returns>A tuple containing the ID of the highest entity and its height.</returns>
    public (int, float) StandableEntityHeightAtPoint(Vector2 point, float max, int checkingEntity)
    {
        // -1000 stands for "no standable entity" and is below any real height compared here.
        var highest = -1000f;
        var foundEntity = -1;

        var standingOnId = General[checkingEntity].StandingOnEntityId;
        // The current support is checked first and kept if still valid. Any taller standable
        // entity found under the point can still replace it.
        if (standingOnId >= 0 && CheckIfStandingOnEntity(point, checkingEntity, standingOnId, out highest))
             foundEntity = standingOnId;

        var entities = GetEntitiesTouchingPoint(point);
        foreach (var general in entities)
        {
            // No self check allowed
            var id = general.Eid;
            if (id == checkingEntity)
                continue;

            // An entity standing on the checking entity is skipped, so two entities cannot hold
            // each other up.
            if (CollisionComponent[id].Standable && General[id].StandingOnEntityId != checkingEntity)
            {
                var shape = CollisionComponent[id].Shape;
                var boundingBox = shape.GetBoundingBoxRectangle(General[id].Position.ToVector2());
                if (boundingBox.Contains(point))
                {
                    var height = General[id].Position.Z + shape.Height3D;
                    // Only surfaces at or below max count, so an entity cannot snap up onto
                    // something taller than its step allows.
                    if (height <= max && height > highest)
                    {
                        highest = height;
                        foundEntity = id;
                    }
                }
            }
        }

        return (foundEntity, highest);
    }

    /// <summary>
    /// Checks if an entity is standing on another entity.
    /// </summary>
    /// <param name="point">The point to check.</param>
    /// <param name="checkingEntity">The entity that is standing.</param>
    /// <param name="standingOnId">The ID of the entity being stood upon.</param>
    /// <param name="highest">The highest point the entity is standing on.</param>
    /// <returns>True if the entity is standing on another entity, false otherwise.</returns>
    public bool CheckIfStandingOnEntity(Vector2 point, int checkingEntity, int standingOnId, out float highest)
    {
        if (standingOnId < 0)
        {
            highest = -1000;
            return false;
        }

        // A support that lost collision, is no longer standable, or whose slot now holds another
        // entity (IncId changed) is let go. StandingOnEntityId is cleared as a side effect.
        if (!Mask[standingOnId].HasFlags(Component.Collision) ||    
            !CollisionComponent[standingOnId].Standable ||
            General[checkingEntity].StandingOnEntityIncId != General[standingOnId].IncId)
        {
            General[checkingEntity].StandingOnEntityId = -1;
            highest = -1000;
            return false;
        }

        var shape = CollisionComponent[standingOnId].Shape;
        if (Mask[checkingEntity].HasFlags(Component.Collision))
        {
            var checkingShape = CollisionComponent[checkingEntity].Shape;

            var checkingDepth = General[standingOnId].Position.ToVector2() + shape.Offset -
                             (point + checkingShape.Offset);

            var collisionData = shape.GetCollision(checkingDepth, checkingShape);

            // A penetration depth over 0.01 is required, so merely touching edges does not count
            // as standing.
            if (collisionData.Collision && collisionData.PenetrationDepth > 0.01f)
            {
                var height = General[standingOnId].Position.Z + shape.Height3D;
                highest = height;
                return true;
            }
        }
        else if (shape.BoundingBox.Contains(General[standingOnId].Position.ToVector2(), point))
        {
            var height = General[standingOnId].Position.Z + shape.Height3D;
            highest = height;
            return true;
        }

        highest = -1000;
        return false;
    }

    /// <summary>
    /// Prepares entities for rendering.
    /// </summary>
    public void BeforeRender()
    {
        // Slots are scanned up to the possibly stale upper bound. Empty slots fail both flag
        // checks, so nothing is done for them.
        for (var i = 0; i <= HighestActiveMaxPossible; i++)
        {
            if (Mask[i].HasFlags(Component.General))
            {
                var auras = General[i].Auras;
                if (auras != null)
                    foreach (var aura in auras)
                        aura.BeforeRender();
            }

            if (Mask[i].HasFlags(Component.Controller))
                ControllerComponent[i].Controller.BeforeRender();
        }
    }

    /// <summary>
    /// Retrieves a list of entities located within a circular area.
    /// </summary>
    /// <param name="position">The center position of the circular area.</param>
    /// <param name="radius">The radius of the circular area.</param>
    /// <returns>A list of entity wrappers located within the circular area.</returns>
    public List<EntityWrapper> GetEntitiesInCircleArea(Vector2 position, float radius)
    {
        return CollisionGroup.GetEntitiesInCircleArea(radius, position);
    }

    /// <summary>
    /// Retrieves a list of entities that are touching a circular area specified by the given position and radius.
    /// </summary>
    /// <param name="position">The position of the center of the circular area.</param>
    /// <param name="radius">The radius of the circular area.</param>
    /// <param name="bottomHeight">The bottom height limit for entity detection.</param>
    /// <param name="topHeight">The top height limit for entity detection.</param>
    /// <returns>A list of <see cref="EntityWrapper"/> instances representing the entities that are touching the specified circular area.</returns>
    public List<EntityWrapper> GetEntitiesTouchingCircleArea(Vector2 position, float radius, float bottomHeight, float topHeight)
    {
        return CollisionGroup.GetEntitiesTouchingCircle(radius, position, bottomHeight, topHeight);
    }

    /// <summary>
    /// Retrieves a list of entities that are present in a given rectangular area.
    /// </summary>
    /// <param name="rect">The rectangular area to search for entities.</param>
    /// <param name="outList">The output list to store the entities.</param>
    public void GetEntitiesInRectangleArea(RectangleF rect, List<EntityWrapper> outList)
    {
        CollisionGroup.GetEntitiesInRectangleArea(rect, outList);
    }

    /// <summary>
    /// Retrieves a list of entities that are touching the given rectangle area in a 2D space.
    /// </summary>
    /// <param name="rect">The rectangle area to check for entities.</param>
    /// <param name="bottomHeight">The bottom height for the entity query.</param>
    /// <param name="topHeight">The top height for the entity query.</param>
    /// <param name="outList">The output list to store the entities found.</param>
    public void GetEntitiesTouchingRectangleArea(RectangleF rect, float bottomHeight, float topHeight, List<EntityWrapper> outList)
    {
        CollisionGroup.GetEntitiesTouchingRectangleArea(rect, bottomHeight, topHeight, outList);
    }

    /// <summary>
    /// Returns a list of entities touching the given collision shape at the specified position.
    /// </summary>
    /// <param name="shape">The collision shape used to check for touching entities.</param>
    /// <param name="position">The position where the collision shape is located.</param>
    /// <param name="outList">The output list that will contain the entities touching the collision shape.</param>
    public void GetEntitiesTouchingCollision(CollisionShape shape, Vector2 position, List<EntityWrapper> outList)
    {
        CollisionGroup.GetEntitiesTouchingCollision(shape, position, outList);
    }

    /// <summary>
    /// Retrieves a list of entities that are touching the specified point.
    /// </summary>
    /// <param name="position">The position to check for entity collisions.</param>
    /// <returns>
    /// A list of EntityWrapper objects representing the entities that are touching the specified point.
    /// </returns>
    public List<EntityWrapper> GetEntitiesTouchingPoint(Vector2 position)
    {
        return CollisionGroup.GetEntitiesOverlappingPoint(position);
    }

    /// <summary>
    /// Gets the EntityWrapper object associated with the specified ID.
    /// </summary>
    /// <param name="id">The ID of the entity.</param>
    /// <returns>The EntityWrapper object associated with the specified ID, or null if not found.</returns>
    public EntityWrapper? GetWrapper(int id)
    {
        // Basic validation
        if (id >= 0 && id < General.Length && Mask[id] > 0)
            return General[id].Wrapper;
        return null;
    }

    /// <summary>
    /// The bridge is told about the hit before the throw is ended, so it still sees the entity in
    /// its thrown state.
    /// </summary>
    private void CastThrownMovableSpell(int id, bool kill)
    {
        ref var general = ref General[id];
        Bridge.OnThrownHit(general.Wrapper, kill);
        SharedEntitySystemController.EndThrow(general.Wrapper, kill);
    }
    
    private void PostUpdate(int id)
    {
        ref var general = ref General[id];

        var standingOnEntityId = general.StandingOnEntityId;

        // The support under the entity is checked again before it moves. If it is gone the entity
        // falls, otherwise it is snapped to or held above its top.
        if (standingOnEntityId >= 0)
        {
            if (!CheckIfStandingOnEntity(general.Position.ToVector2(), id, standingOnEntityId, out var highest))
            {
                general.StandingOnEntityId = -1;
                UpdateFloorHeight(id);
            }
            else
            {
                // An entity resting on the floor follows its support's top, including downward.
                // One that is airborne only gets pushed up, never pulled down.
                var freePosition = general.HeightFromFloor < 0.001f;
                general.FloorHeight = highest;
                if (freePosition)
                    general.Position.Z = highest;
                else
                    general.Position.Z = Math.Max(general.Position.Z, highest);
            }
        }

        var oldZ = general.Position.Z;
        general.Position.X += (general.Velocity.X + general.ExtraVelocity.X) * general.Fdt;
        general.Position.Y += (general.Velocity.Y + general.ExtraVelocity.Y) * general.Fdt;
        // This is this frame's walked distance, not a running total, and it ignores ExtraVelocity.
        general.DistanceWalked = general.Velocity.ToVector2().Length() * general.Fdt;

        // Update the floor height when the entity moved, the timer ran out or it stands on an entity

        var walkedDistance = Vector2.DistanceSquared(general.OldPosition2, general.Position.ToVector2());
        general.FloorHeightCheckTimer -= general.Fdt;
        // Floor height is sampled again when the entity moves more than about 0.03 units (0.001
        // squared), while it stands on an entity, or when the random 1 to 2 second timer runs out.
        // This spreads the idle checks across frames.
        if (walkedDistance > 0.001f || general.FloorHeightCheckTimer <= 0 || general.StandingOnEntityId >= 0)
        {
            general.FloorHeightCheckTimer = RandomHelper.NextFloat(SharedGlobals.Random2, 1, 2);
            general.OldPosition2 = general.Position.ToVector2();
            UpdateFloorHeight(id);
        }

        // Gravity while above the floor
        if (general.HeightFromFloor != 0)
        {
            // Gravity is 320 units/s² times GravityScale, applied whenever the entity is not
            // exactly at floor height, including when it is below the floor.
            general.Velocity.Z -= SharedGlobals.Gravity * general.GravityScale * general.Fdt;
            
            // Special case for non-flying entities: cancel acceleration on fall:
            if (!general.IsAllowedInPits)
            {
                // Do an additional check to not make the player stop mid-air on maps that use negative map height within limits
                if (general.FloorHeight <= -32f && general.Position.Z < -0.6f && general.Velocity.Z < -1f)
                    general.Acceleration = default;
            }
        }

        general.Position.Z += (general.Velocity.Z + general.ExtraVelocity.Z) * general.Fdt;

        if (!general.Immovable)
        {
            var stepHeight = 0f;
            if (Mask[id].HasFlags(Component.Collision))
                stepHeight = CollisionComponent[id].TerrainStepHeight;

            // The entity snaps to the floor only when it is moving down and started no more than
            // the terrain step height below the floor. Starting deeper, it stays under it (for
            // example falling into a pit).
            if (general.Position.Z < general.FloorHeight && oldZ >= general.FloorHeight - stepHeight
                                                         && general.Velocity.Z <= 0)
            {
                general.Position.Z = general.FloorHeight;
                general.Velocity.Z = 0;
            }

            // Update velocity for falling

            if (general.HeightFromFloor == 0)
            {
                // On the floor, downward speed is cleared and upward speed is kept, so a jump that
                // starts on the ground is not cancelled.
                general.Velocity.Z = Math.Max(0, general.Velocity.Z);
                // Thrown objects position got to the ground so kill them
                if (Mask[id].HasFlags(Component.Movable) && Movable[id].IsThrown)
                {
                    if (Mask[id].HasFlags(Component.Controller))
                        ControllerComponent[id].Controller.OnHitTheGround();
                    // A thrown object that reaches the ground ends its throw, and the controller
                    // hears about it first.
                    CastThrownMovableSpell(id, Movable[id].KillWhenThrown);
                }
            }

        }
    }
    
    /// <summary>
    /// Updates the floor height of an entity in the EntitySystem.
    /// </summary>
    /// <param name="id">The ID of the entity.</param>
    public void UpdateFloorHeight(int id)
    {
        ref var general = ref General[id];

        var stepHeight = 0f;
        var fallingStepHeight = 0f;
        if (Mask[id].HasFlags(Component.Collision))
        {
            stepHeight = CollisionComponent[id].EntityStepHeight;
            fallingStepHeight = CollisionComponent[id].TerrainStepHeight;
        }

        // EntityStepHeight limits which entity tops can be climbed. TerrainStepHeight limits the
        // terrain height lookup.
        var (foundEntityFloor, floorHeight) = StandableEntityHeightAtPoint(general.Position.ToVector2(), general.Position.Z + stepHeight, id);

        var floorTerrain = WorldHandler.HeightAtPoint(general.Position.ToVector2(), general.Position.Z + fallingStepHeight);

        // Entity is in highest position
        if (foundEntityFloor >= 0 && floorHeight >= floorTerrain)
        {
            general.FloorHeight = floorHeight;
            general.StandingOnEntityId = foundEntityFloor;
            // The support's IncId is stored so that CheckIfStandingOnEntity can tell when its slot
            // is reused by another entity.
            general.StandingOnEntityIncId = General[foundEntityFloor].IncId;
            return;
        }

        // Otherwise the terrain is the floor
        general.FloorHeight = floorTerrain;
        general.StandingOnEntityId = -1;
    }

    /// <summary>
    /// Handles the collision between two entities in the EntitySystem.
    /// </summary>
    /// <param name="entity1">The wrapper of the first entity.</param>
    /// <param name="entity2">The wrapper of the second entity.</param>
    /// <param name="previousVelocity1">Previous velocity of entity 1.</param>
    /// <param name="newVelocity1">New velocity of entity 1.</param>
    /// <param name="previousVelocity2">Previous velocity of entity 2.</param>
    /// <param name="newVelocity2">New velocity of entity 2.</param>
    public void EntityCollision(EntityWrapper entity1, EntityWrapper entity2,
        Vector3 previousVelocity1, ref Vector3 newVelocity1,
        Vector3 previousVelocity2, Vector3 newVelocity2)
    {
        // Let the controllers adjust both velocities
        if (entity1.Mask.HasFlags(Component.Controller)
            && entity1.Controller.OnEntityCollision(entity2, previousVelocity1, newVelocity1, previousVelocity2,
                newVelocity2, out var velocity1))
            newVelocity1 = velocity1;

        // The second controller sees newVelocity1 as already changed by the first. Its result is
        // written to the entity directly, because newVelocity2 is passed by value.
        if (entity2.Mask.HasFlags(Component.Controller)
            && entity2.Controller.OnEntityCollision(entity1, previousVelocity2, newVelocity2,
                previousVelocity1, newVelocity1, out var velocity2))
            entity2.Velocity = velocity2;

        // The thrown checks use the velocities as passed in, so a result from entity 2's
        // controller does not affect them.
        if (entity1.Mask.HasFlags(Component.Movable))
            CheckThrownEntityCollision(entity1.Eid, entity2, previousVelocity1, newVelocity1);
        if (entity2.Mask.HasFlags(Component.Movable))
            CheckThrownEntityCollision(entity2.Eid, entity1, previousVelocity2, newVelocity2);
    }

    /// <summary>
    /// Checks for collision between a thrown entity and another entity.
    /// </summary>
    /// <param name="id">The ID of the thrown entity.</param>
    /// <param name="otherEntity">The entity being collided with.</param>
    /// <param name="previousVelocity">The previous velocity of the thrown entity.</param>
    /// <param name="newVelocity">The new velocity of the thrown entity.</param>
    public void CheckThrownEntityCollision(int id, EntityWrapper otherEntity,
        Vector3 previousVelocity, Vector3 newVelocity)
    {
        ref var movable = ref Movable[id];

        if (!movable.IsThrown)
            return;

        // Do not hit thrower (don't make it fall on themselves)
        var throwerId = movable.ThrowerId;

        // The thrower is ignored so that a thrown object does not hit whoever just threw it.
        if (otherEntity.Id == throwerId)
            return;

        Vector3.Distance(ref previousVelocity, ref newVelocity, out var distance);

        ref var general = ref General[id];
        // The thrown entity keeps its pre-collision velocity, so only a hit counts and nothing
        // bounces. A velocity change of 0.1 or less is treated as a graze, not a hit.
        general.Velocity = previousVelocity;

        if (distance <= 0.1f)
            return;

        // Hit!
        if (otherEntity.Mask.HasFlags(Component.Controller))
            otherEntity.Controller.OnThrownEntityCollision(General[id].Wrapper);

        CastThrownMovableSpell(id, movable.KillWhenThrown);
    }

    /// <summary>
    /// Handles terrain collision for an entity.
    /// </summary>
    /// <param name="id">The entity ID.</param>
    /// <param name="previousVelocity">The previous velocity of the entity.</param>
    /// <param name="velocity">The current velocity of the entity.</param>
    public void TerrainCollision(int id, Vector3 previousVelocity, ref Vector3 velocity)
    {
        if (Mask[id].HasFlags(Component.Controller))
            ControllerComponent[id].Controller.OnTerrainCollision(previousVelocity, ref velocity);

        if (Mask[id].HasFlags(Component.Movable))
        {
            ref var movable = ref Movable[id];

            Vector3.Distance(ref previousVelocity, ref velocity, out var distance);

            // As with entity hits, a velocity change over 0.1 means the terrain stopped the object
            // and ends the throw.
            if (movable.IsThrown && distance > 0.1f)
            {
                // Thrown object hit a collision -> kill it 
                CastThrownMovableSpell(id, movable.KillWhenThrown);
            }
        }
    }

    /// <summary>
    /// Sets the knockback for the specified entity.
    /// </summary>
    /// <param name="id">The ID of the entity.</param>
    /// <param name="velocity">The new velocity of the entity.</param>
    /// <param name="duration">The duration of the knockback.</param>
    public void SetKnockback(int id, Vector3 velocity, float duration)
    {
        if (Mask[id] == Component.None)
            return;
        // A knockback with any NaN component is ignored, because it would corrupt the position
        // once the knockback is applied.
        if (float.IsNaN(velocity.X))
            return;
        if (float.IsNaN(velocity.Y))
            return;
        if (float.IsNaN(velocity.Z))
            return;
        Knockback[id].KnockbackVelocity = velocity;
        Knockback[id].KnockbackDuration = duration;
        // Setting the flag again restarts the knockback with the new velocity and duration,
        // replacing any knockback already running.
        Mask[id].SetFlag(Component.Knockback);
    }
}
