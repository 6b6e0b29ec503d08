/*
 * Keeps every collidable entity of an entity system in two AABB trees, one for immovable leaves
 * and one for movable leaves, and answers collision and area queries against both. Entities enter
 * through Initialize or AddNewEntity and are kept current by UpdatePositionAndVelocity. Each call
 * to Update also scans a few entity slots and a few tracked leaves, so missing, changed or stale
 * entries are caught over several frames. The queries point a shared enumerator at both trees'
 * broad-phase results, then narrow by height interval, bounding box and exact shape collision.
 * While a query enumerates, removals are queued rather than applied, and the queue is flushed at
 * the start of the next Update.
 */
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using System;
using System.Collections.Generic;

namespace Shared.Collision;

public class CollisionSpecialGroup
{
    /// <summary>
    /// Set once by CreateTrees and never cleared, not even by Clear. Initialize, Clear,
    /// GetEntitiesOverlappingPoint and GetReadonlyCopy all branch on it.
    /// </summary>
    public bool TreesSetup;

    /// <summary>
    /// Caps both per-frame passes in Update. With 8, one call checks at most 8 entity slots and
    /// validates at most 8 snapshot leaves.
    /// </summary>
    public int ChecksPerFrame = 8;

    /// <summary>
    /// Holds leaves whose Immovable is true. It is built with zero for both trailing AabbTree
    /// arguments.
    /// </summary>
    public AabbTree<CollisionSpecialGroupLeaf> StaticTree = null!;

    /// <summary>
    /// Holds leaves whose Immovable is false. It differs from StaticTree only by its 2f and 4f
    /// construction arguments, and it is the only tree that receives velocity-directed Move calls.
    /// </summary>
    public AabbTree<CollisionSpecialGroupLeaf> DynamicTree = null!;

    /// <summary>
    /// Keyed by entity IncId and filled only when AddNewEntity is called with track true. Leaves
    /// added by SetupSimpleEntitiesOnly are absent, so Remove(int) cannot reach them.
    /// </summary>
    public Dictionary<int, CollisionSpecialGroupLeaf> TrackedEntities = null!;

    /// <summary>
    /// Slot cursor for the scan in Update. It is incremented before each use and set to -1 on wrap,
    /// so the pass after a wrap begins at slot 0.
    /// </summary>
    private int _checkIndex;

    /// <summary>
    /// Read position inside _cleanUpList. It returns to 0 when the snapshot has been fully walked.
    /// </summary>
    private int _cleanUpIndex;

    /// <summary>
    /// Snapshot of tracked leaves, taken only when the list is empty and then walked ChecksPerFrame
    /// entries per Update. A leaf untracked in the meantime stays in the snapshot, and Remove(int)
    /// on it then returns early.
    /// </summary>
    private List<CollisionSpecialGroupLeaf> _cleanUpList = null!;

    /// <summary>
    /// True while a query iterates the trees. Remove(leaf) checks it so tree nodes are not removed
    /// mid-enumeration.
    /// </summary>
    private bool _searching;

    /// <summary>
    /// Leaves removed while _searching was true. Their Removed flag is already set;
    /// ProcessQueuedRemovals takes them out of their trees.
    /// </summary>
    private List<CollisionSpecialGroupLeaf> _removalQueue = null!;

    /// <summary>
    /// Shared by most query methods and reset at the start of each one.
    /// </summary>
    private readonly MultiCollisionEnumerator _searchEnumerator = new();

    /// <summary>
    /// Wraps a static-tree-only query for the paths that ignore movable leaves.
    /// </summary>
    private readonly QueryRectBox _queryRectBox = new();

    /// <summary>
    /// Capacity-0 trees with TreesSetup false and a null TrackedEntities. GetReadonlyCopy returns
    /// this shared instance when the trees were never set up.
    /// </summary>
    public static readonly CollisionSpecialGroup Empty = new(0);

    /// <summary>
    /// Leaves both trees and all collections null. The object initializer in GetReadonlyCopy fills
    /// in the trees and the flag.
    /// </summary>
    public CollisionSpecialGroup()
    {}

    /// <summary>
    /// Builds both trees but neither TrackedEntities nor the internal lists, and leaves TreesSetup
    /// false. A later Initialize therefore still runs CreateTrees and replaces these trees.
    /// </summary>
    public CollisionSpecialGroup(int capacity)
    {
        StaticTree = new AabbTree<CollisionSpecialGroupLeaf>(capacity, 0, 0);
        DynamicTree = new AabbTree<CollisionSpecialGroupLeaf>(capacity, 2f, 4f);
    }

    /// <summary>
    /// Runs at most once per instance and creates every collection that Update and Remove rely on.
    /// </summary>
    private void CreateTrees(int maxEntityCount)
    {
        if (TreesSetup) { return; }
        TreesSetup = true;

        // Three quarters of the entity budget goes to the static tree and the rest to the dynamic
        // tree, each at least 4. For 100 entities that gives 75 and 25; for 4 it gives 3 raised to
        // 4 and 0 raised to 4.
        var staticCapacity = maxEntityCount * 3 / 4;
        staticCapacity = Math.Max(staticCapacity, 4);

        var dynamicCapacity = maxEntityCount - staticCapacity;
        dynamicCapacity = Math.Max(dynamicCapacity, 4);

        StaticTree = new AabbTree<CollisionSpecialGroupLeaf>(staticCapacity, 0, 0);
        DynamicTree = new AabbTree<CollisionSpecialGroupLeaf>(dynamicCapacity, 2f, 4f);

        TrackedEntities = [];
        _cleanUpList = [];
        _removalQueue = [];
    }

    /// <summary>
    /// Adds all entities with simple collisions. No checks are performed on entity states, but controllers are ignored.
    /// Returns the number of controllers.
    /// </summary>
    public int SetupSimpleEntitiesOnly(EntitySystem system)
    {
        // Makes two passes over the masks. The first counts collidable non-controller entities so
        // the static tree can be sized exactly; the second adds them. Both passes stop at the
        // first zero mask, so slots after a gap are neither counted nor added. TreesSetup and
        // TrackedEntities are not touched here.
        var staticEntityCount = 0;
        var controllerCount = 0;
        for (var i = 0; i < system.MaxEntities; i++)
        {
            var mask = system.Mask[i];
            if (mask == 0) { break; }

            // The else-if means an entity with both Controller and Collision is counted only as a
            // controller and is never added.
            if (mask.HasFlags(Component.Controller)) { controllerCount++; }
            else if (mask.HasFlags(Component.Collision)) { staticEntityCount++; }
        }

        StaticTree = new AabbTree<CollisionSpecialGroupLeaf>(staticEntityCount, 0, 0);
        // The dynamic tree gets zero capacity because this setup places no movable leaves.
        DynamicTree = new AabbTree<CollisionSpecialGroupLeaf>(0, 0, 0);

        for (var i = 0; i < system.MaxEntities; i++)
        {
            var mask = system.Mask[i];
            if (mask == 0) { break; }
            if (mask.HasFlags(Component.Collision) && !mask.HasFlags(Component.Controller))
            {
                var entity = system.General[i].Wrapper;
                // Written onto the entity itself so that AddNewEntity routes the leaf into
                // StaticTree.
                entity.Immovable = true;
                // Added untracked, so the leaf is not in TrackedEntities and Update's cleanup
                // never visits it.
                AddNewEntity(entity, false);
            }
        }

        return controllerCount;
    }

    /// <summary>
    /// Builds a leaf that caches the entity's shape, IncId, offset position, Z, immovability and
    /// group mask. It then inserts the leaf into the tree chosen by Immovable and stores the
    /// returned node id in LeafId, which every later Update, Move or Remove call needs.
    /// </summary>
    public void AddNewEntity(EntityWrapper entity, bool track)
    {
        // The leaf position includes the shape offset. Narrow-phase tests compare these offset
        // positions with each other.
        var position = entity.Position.ToVector2() + entity.Shape.Offset;
        if (position.IsWonky())
        {
            // Throws before any tree is touched, so a rejected position leaves no partial leaf
            // behind.
            ExceptionHelper.ThrowInvalidOperationException($"Entity {entity.Name} (Id: {entity.Id}) position has gone wonky, is {entity.Position}, offset {entity.Shape.Offset} (not previously tracked).\r\n"
                + $"Velocity {entity.Velocity}, Acceleration {entity.Acceleration}, Friction {entity.Friction}, State {entity.Controller?.State}, ");
        }

        var entityRectangle = GetEntityRectangle(entity);
        var leaf = new CollisionSpecialGroupLeaf
        {
            Entity = entity,
            Shape = entity.Shape,
            IncId = entity.IncId,
            Position = position,
            Z = entity.Position.Z,
            Immovable = entity.Immovable,
            Mask = entity.CollisionGroupMask,
            Type = CollisionSpecialGroupLeaf.CollisionType.Entity
        };

        // Tracking by IncId lets UpdatePositionAndVelocity, Remove(int) and the Update scan find
        // this leaf later.
        if (track) { TrackedEntities[entity.IncId] = leaf; }

        if (entity.Immovable)
        {
            leaf.LeafId = StaticTree.Add(entityRectangle, leaf);
        }
        else
        {
            leaf.LeafId = DynamicTree.Add(entityRectangle, leaf);
        }
    }

    /// <summary>
    /// Passes the unoffset entity position to the shape's bounding-box method, unlike the offset
    /// position stored on the leaf.
    /// </summary>
    private RectangleF GetEntityRectangle(EntityWrapper entity)
    {
        var position = entity.Position;
        return entity.Shape.GetBoundingBoxRectangle(position.ToVector2());
    }

    /// <summary>
    /// Clears _searching first, in case a query was left with it set, then removes each queued leaf
    /// from the tree its Immovable flag names.
    /// </summary>
    private void ProcessQueuedRemovals()
    {
        _searching = false;
        foreach (var removedLeaf in _removalQueue)
        {
            if (removedLeaf.Immovable)
            {
                StaticTree.Remove(removedLeaf.LeafId);
            }
            else
            {
                DynamicTree.Remove(removedLeaf.LeafId);
            }
        }
        _removalQueue.Clear();
    }

    /// <summary>
    /// The Removed flag makes repeat calls no-ops. A leaf queued during a search is therefore
    /// removed from its tree exactly once.
    /// </summary>
    private void Remove(CollisionSpecialGroupLeaf leaf)
    {
        if (leaf.Removed) { return; }

        leaf.Removed = true;

        // Inside a query, the tree removal is postponed, but the flag is already set, so
        // UpdateLeaf ignores the leaf from now on.
        if (_searching)
        {
            _removalQueue.Add(leaf);
            return;
        }

        if (leaf.Immovable)
        {
            StaticTree.Remove(leaf.LeafId);
        }
        else
        {
            DynamicTree.Remove(leaf.LeafId);
        }
    }

    public void Remove(int incId)
    {
        // TrackedEntities is null before CreateTrees and on read-only copies, so this returns
        // quietly there.
        if (TrackedEntities == null) { return; }
        if (!TrackedEntities.TryGetValue(incId, out var leaf)) { return; }

        // Untracks first and only then detaches from the tree, so the entry is dropped even if the
        // tree removal is deferred.
        if (TrackedEntities.Remove(incId))
        {
            Remove(leaf);
        }
    }

    public void RemoveEntity(EntityWrapper entity)
    {
        Remove(entity.IncId);
    }

    /// <summary>
    /// Adds the entity as tracked when it is unknown. Otherwise it refreshes the cached mask, and
    /// returns early when position, Z and Immovable are all unchanged; a shape change alone is left
    /// to the Update scan. Finally it moves the leaf between trees if immovability flipped and
    /// refreshes its bounds.
    /// </summary>
    public void UpdatePositionAndVelocity(EntityWrapper entity)
    {
        if (!TrackedEntities.TryGetValue(entity.IncId, out var leaf))
        {
            AddNewEntity(entity, true);
            return;
        }

        leaf.Mask = entity.CollisionGroupMask;
        var entityPosition = entity.Position;
        var position = entityPosition.ToVector2() + entity.Shape.Offset;
        // Exact float comparison. Any tiny drift counts as movement and forces a tree update.
        if (position.X == leaf.Position.X && position.Y == leaf.Position.Y && entityPosition.Z == leaf.Z && leaf.Immovable == entity.Immovable) { return; }

        if (position.IsWonky())
        {
            ExceptionHelper.ThrowInvalidOperationException($"Entity {leaf.Entity.Name} (Id: {leaf.Entity.Id}) position has gone wonky, is {position}, previously {leaf.Position}. Z {entityPosition.Z} | {leaf.Z}\r\n"
                + $"Velocity {leaf.Entity.Velocity}, Acceleration {leaf.Entity.Acceleration}, Friction {leaf.Entity.Friction}, State {leaf.Entity.Controller?.State}, ");
        }

        leaf.Position = position;
        leaf.Z = entityPosition.Z;
        leaf.Shape = entity.Shape;

        // A flip in immovability moves the leaf to the other tree. LeafId must be replaced,
        // because node ids belong to one tree.
        if (leaf.Immovable != entity.Immovable)
        {
            if (leaf.Immovable)
            {
                StaticTree.Remove(leaf.LeafId);
                var entityRectangle = GetEntityRectangle(entity);
                leaf.LeafId = DynamicTree.Add(entityRectangle, leaf);
                leaf.Immovable = false;
            }
            else
            {
                DynamicTree.Remove(leaf.LeafId);
                var entityRectangle = GetEntityRectangle(entity);
                leaf.LeafId = StaticTree.Add(entityRectangle, leaf);
                leaf.Immovable = true;
            }
        }

        // Refreshes bounds in whichever tree now holds the leaf. Right after a flip this repeats
        // the insert rectangle.
        if (leaf.Immovable)
        {
            var rectangle = GetEntityRectangle(entity);
            StaticTree.Update(leaf.LeafId, rectangle);
        }
        else
        {
            var rectangle = GetEntityRectangle(entity);
            var velocity = entity.Velocity.ToVector2();
            // Velocity components inside ±0.00001 skip Normalize, which would divide by a
            // near-zero length. For example, (0.000005, 0) takes the plain Update, while (1, 0)
            // moves in direction (1, 0).
            if (velocity.X > -0.00001f && velocity.X < 0.00001f && velocity.Y > -0.00001f && velocity.Y < 0.00001f) { DynamicTree.Update(leaf.LeafId, rectangle); }
            else { DynamicTree.Move(leaf.LeafId, rectangle, Vector2.Normalize(velocity)); }
        }
    }

    /// <summary>
    /// Rebuilds only the tree bounds from leaf.Shape at the given position. Position and Z on the
    /// leaf stay as they were. Leaves flagged Removed are skipped, including those still waiting in
    /// the removal queue.
    /// </summary>
    public void UpdateLeaf(CollisionSpecialGroupLeaf leaf, Vector2 entityPosition)
    {
        if (leaf.Removed) { return; }

        if (entityPosition.IsWonky())
        {
            ExceptionHelper.ThrowInvalidOperationException($"Entity {leaf.Entity.Name} (Id: {leaf.Entity.Id}) position has gone wonky, is {entityPosition}, previously {leaf.Position}. Z {leaf.Entity.PositionZ} | {leaf.Z}\r\n"
                + $"Velocity {leaf.Entity.Velocity}, Acceleration {leaf.Entity.Acceleration}, Friction {leaf.Entity.Friction}, State {leaf.Entity.Controller?.State}, ");
        }

        // The caller passes the unoffset entity position, which matches how GetEntityRectangle
        // builds bounds.
        var rectangle = leaf.Shape.GetBoundingBoxRectangle(entityPosition);
        if (leaf.Immovable)
        {
            StaticTree.Update(leaf.LeafId, rectangle);
        }
        else
        {
            DynamicTree.Update(leaf.LeafId, rectangle);
        }
    }

    /// <summary>
    /// Should be called when a new map is loaded
    /// </summary>
    public void Initialize(EntitySystem system)
    {
        // Does nothing once TreesSetup is true. That includes after Clear, which keeps the flag,
        // so re-population then relies on Update's slot scan.
        if (TreesSetup) { return; }
        CreateTrees(system.MaxEntities);
        var masks = system.Mask;
        // Inclusive upper bound: every slot from 0 through HighestActiveMaxPossible is examined.
        for (var i = 0; i <= system.HighestActiveMaxPossible; i++)
        {
            if (masks[i].HasFlags(Component.Collision)) { AddNewEntity(system.General[i].Wrapper, true); }
        }
    }

    /// <summary>
    /// Should be called every frame for checking if any entities are missing or out of date
    /// </summary>
    public void Update(EntitySystem system, float dt)
    {
        var masks = system.Mask;
        // The first Update only builds and fills the trees. Scanning begins on the next call.
        if (!TreesSetup)
        {
            Initialize(system);
            return;
        }

        // Runs before any new changes, so removals queued during the previous frame's queries
        // reach the trees first.
        ProcessQueuedRemovals();

        for (var i = 0; i < ChecksPerFrame; i++)
        {
            _checkIndex++;
            // On reaching HighestActive the cursor wraps and this frame's scan stops early. With
            // HighestActive 5 and the cursor at 3, slot 4 is checked, then 5 triggers the wrap,
            // and the next frame starts at slot 0.
            if (_checkIndex >= system.HighestActive)
            {
                _checkIndex = -1;
                break;
            }

            var index = _checkIndex;
            var mask = masks[index];
            if (mask.HasFlags(Component.Collision))
            {
                ref var generalComponent = ref system.General[index];

                if (TrackedEntities.TryGetValue(generalComponent.IncId, out var leaf))
                {
                    ref var collisionComponent = ref system.CollisionComponent[index];

                    // A reference comparison: swapping in a new shape object triggers a bounds
                    // rebuild at the current position, even if the new shape is equal in value.
                    if (!ReferenceEquals(leaf.Shape, collisionComponent.Shape))
                    {
                        leaf.Shape = collisionComponent.Shape;
                        UpdateLeaf(leaf, generalComponent.Position.ToVector2());
                    }

                    // A flip goes through UpdatePositionAndVelocity, which is the only path that
                    // moves a leaf between trees.
                    if (leaf.Immovable != generalComponent.Immovable)
                    {
                        UpdatePositionAndVelocity(generalComponent.Wrapper);
                    }
                    leaf.Mask = collisionComponent.CollisionGroupMask;
                }
                else
                {
                    // A collidable slot without a leaf gets one here. This is how entities
                    // reappear after Clear.
                    AddNewEntity(generalComponent.Wrapper, true);
                }
            }
            else
            {
                // A slot that lost its Collision flag but whose IncId is still tracked gets its
                // leaf dropped.
                if (TrackedEntities.ContainsKey(system.General[index].IncId))
                {
                    Remove(system.General[index].IncId);
                }
            }
        }

        // A new snapshot is taken only after the previous one was fully walked, so the pass sees a
        // fixed list even as TrackedEntities changes.
        if (_cleanUpList.Count == 0)
        {
            foreach (var value in TrackedEntities.Values)
            {
                _cleanUpList.Add(value);
            }
        }

        for (var i = 0; i < ChecksPerFrame; i++)
        {
            // Post-increment: the reset below runs on the call after the last leaf is checked, and
            // its return also ends this Update.
            var index = _cleanUpIndex++;
            if (index >= _cleanUpList.Count)
            {
                _cleanUpIndex = 0;
                _cleanUpList.Clear();
                return;
            }

            var leaf = _cleanUpList[index];
            // A leaf is stale when its slot now holds a different IncId, when the entity is
            // flagged Removed, or when its mask is zero.
            if (leaf.IncId != leaf.Entity.IncId || leaf.Entity.Removed || leaf.Entity.Mask == 0)
            {
                Remove(leaf.IncId);
            }
        }
    }

    /// <summary>
    /// Moves a collider from position toward nextPosition against every leaf that the swept box
    /// touches. It resolves each hit through CollisionHandler and reports it to the entity system,
    /// then writes the resolved position back with the shape offset removed.
    /// </summary>
    public void CheckEntityCollision(EntityWrapper wrapper, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionMasks noCollisionMask, CollisionShape collisionShape)
    {
        var offset = position + collisionShape.Offset;
        var nextOffsetPosition = nextPosition + collisionShape.Offset;
        var collisionBox = collisionShape.BoundingBox;
        var rectangle = new RectangleF(
            nextOffsetPosition.X + collisionBox.Offset.X, nextOffsetPosition.Y + collisionBox.Offset.Y,
            collisionBox.Width, collisionBox.Height);
        // Uniting the boxes at the current and the next position lets the broad phase see
        // obstacles anywhere along a short move.
        rectangle.Union(new RectangleF(
            offset.X + collisionBox.Offset.X, offset.Y + collisionBox.Offset.Y,
            collisionBox.Width, collisionBox.Height));

        // Set before enumerating, so removals triggered inside EntityCollision callbacks are
        // queued instead of altering the trees.
        _searching = true;
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            var otherEntity = other.Entity;
            // Skips the mover itself, removed or non-colliding entities, mask exclusions in either
            // direction, and entities one step away in a carry chain, whether carrier or carried.
            if (otherEntity.Removed
                || otherEntity.Eid == wrapper.Eid
                || otherEntity.NoEntityCollision
                || (otherEntity.NoCollisionGroupMask & mask) != 0
                || (otherEntity.CollisionGroupMask & noCollisionMask) != 0
                || otherEntity.CarriedId == wrapper.Id
                || otherEntity.CarriedEntity?.CarriedId == wrapper.Id
                || otherEntity.CarrierId == wrapper.Id
                || otherEntity.CarrierEntity?.CarrierId == wrapper.Id)
            {
                continue;
            }

            // Throws ignore contact between a thrown entity and its thrower, checked from both
            // sides.
            if (wrapper.Mask.HasFlags(Component.Movable) && wrapper.IsThrown && otherEntity.Id == wrapper.System.Movable[wrapper.Eid].ThrowerId)
            {
                continue;
            }

            if (otherEntity.Mask.HasFlags(Component.Movable) && otherEntity.IsThrown && wrapper.Id == otherEntity.System.Movable[otherEntity.Eid].ThrowerId)
            {
                continue;
            }

            // Subtracting the mover's step height from the other's top lets low obstacles be
            // stepped over. An obstacle at Z 0 with height 10 and step height 3 spans 0 to 7, so a
            // mover whose base is at z 8 passes over it.
            if (!IntervalHelper.IntervalOverlap(
                z, z + collisionShape.Height3D,
                other.Z, other.Z + other.Shape.Height3D - wrapper.EntityStepHeight))
            {
                continue;
            }

            // The box test uses the intended next offset position. The offset that
            // ResolveCollision updates is not used for this test.
            if (!other.Shape.BoundingBox.Overlaps(other.Position, collisionShape.BoundingBox, nextOffsetPosition))
            {
                continue;
            }

            var previousVelocity = velocity;
            var otherVelocity = otherEntity.Velocity;
            // Immovable obstacles use their own rule set in resolution.
            var rule = otherEntity.Immovable ? CollisionRuleSet.ImmovableEntityRules : CollisionRuleSet.EntityRules;
            if (CollisionHandler.ResolveCollision(ref offset, ref velocity,
                nextOffsetPosition,
                other.Position - nextOffsetPosition,
                other.Shape,
                collisionShape,
                rule))
            {
                // Receives the mover's velocity before and after resolution, and the other's
                // velocity captured before resolution alongside its current value.
                wrapper.System.EntityCollision(wrapper, otherEntity, previousVelocity, ref velocity, 
                    otherVelocity, otherEntity.Velocity);
            }
        }

        // Converts the resolved offset position back to entity space for the caller.
        position = offset - collisionShape.Offset;
        _searching = false;
    }

    /// <summary>
    /// Returns entities whose position lies within radius of the point. Only the entity position is
    /// tested, so a shape's extent does not count. The returned list is reused and cleared on the
    /// next call.
    /// </summary>
    public List<EntityWrapper> GetEntitiesInCircleArea(float radius, Vector2 position)
    {
        _entitiesInCircleAreaReuseList.Clear();

        var rectangle = new RectangleF(
            position.X - radius, position.Y - radius,
            radius * 2f, radius * 2f);

        // Squared distances avoid a square root. With radius 5, an entity 6 away gives 36 > 25 and
        // is left out.
        var radiusSquared = radius * radius;

        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            if (Vector2.DistanceSquared(position, other.Entity.Position2) > radiusSquared)
            {
                continue;
            }

            _entitiesInCircleAreaReuseList.Add(other.Entity);
        }

        return _entitiesInCircleAreaReuseList;
    }

    /// <summary>
    /// Backing list for GetEntitiesInCircleArea, returned by reference.
    /// </summary>
    private readonly List<EntityWrapper> _entitiesInCircleAreaReuseList = new(16);

    /// <summary>
    /// Resized per call through SetRadius, so each query avoids allocating a circle.
    /// </summary>
    private readonly CollisionCircle _reuseCollisionCircle = new(0);

    /// <summary>
    /// Returns entities whose shape touches a circle within a vertical band. The height interval is
    /// checked first, then the circle's exact collision with the other shape, relative to the
    /// leaf's offset position. The returned list is reused.
    /// </summary>
    public List<EntityWrapper> GetEntitiesTouchingCircle(float radius, Vector2 position, float bottomHeight, float topHeight)
    {
        _entitiesTouchingCircleReuseList.Clear();

        var rectangle = new RectangleF(
            position.X - radius, position.Y - radius,
            radius * 2f, radius * 2f);

        _reuseCollisionCircle.SetRadius(radius);

        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            var collision = other.Shape;
            var pos2 = other.Position;
            if (!IntervalHelper.IntervalOverlap(
                bottomHeight,
                topHeight,
                other.Z, other.Z + collision.Height3D))
            {
                continue;
            }

            if (!_reuseCollisionCircle.GetCollision(position - pos2, collision).Collision)
            {
                continue;
            }

            _entitiesTouchingCircleReuseList.Add(other.Entity);
        }

        return _entitiesTouchingCircleReuseList;
    }

    private readonly List<EntityWrapper> _entitiesTouchingCircleReuseList = new(16);

    /// <summary>
    /// Appends, without clearing the caller's list, every entity whose position lies inside the
    /// rectangle.
    /// </summary>
    public void GetEntitiesInRectangleArea(RectangleF queryRect, List<EntityWrapper> outList)
    {
        _searching = true;
        _searchEnumerator.Reset(
            StaticTree.QueryFast(queryRect),
            DynamicTree.QueryFast(queryRect));

        foreach (var other in _searchEnumerator)
        {
            if (!queryRect.Contains(other.Entity.Position2)) { continue; }

            outList.Add(other.Entity);
        }

        _searching = false;
    }

    private readonly CollisionRectangle _reuseCollisionRectangle = new(0, 0, 0, 0);

    /// <summary>
    /// Appends entities within the height band whose leaf position is inside the rectangle or whose
    /// shape collides with it.
    /// </summary>
    public void GetEntitiesTouchingRectangleArea(RectangleF queryRect, float bottomHeight, float topHeight, List<EntityWrapper> outList)
    {
        // The reusable rectangle shape takes the query's size with zero offset and is placed at
        // the query's top-left corner.
        _reuseCollisionRectangle.SetSize(queryRect.Width, queryRect.Height, 0f, 0f);
        var queryRectTopLeft = queryRect.TopLeft;

        _searching = true;
        _searchEnumerator.Reset(
            StaticTree.QueryFast(queryRect),
            DynamicTree.QueryFast(queryRect));

        foreach (var other in _searchEnumerator)
        {
            var collision = other.Shape;
            var pos2 = other.Position;
            if (!IntervalHelper.IntervalOverlap(
                bottomHeight,
                topHeight,
                other.Z, other.Z + collision.Height3D))
            {
                continue;
            }

            // A leaf whose offset position is already inside needs no shape test.
            if (queryRect.Contains(pos2))
            {
                outList.Add(other.Entity);
            }
            else
            {
                var offset = queryRectTopLeft - pos2 + collision.Offset;
                if (!_reuseCollisionRectangle.GetCollision(offset, collision).Collision)
                {
                    continue;
                }

                outList.Add(other.Entity);
            }
        }

        _searching = false;
    }

    /// <summary>
    /// Appends entities whose shape collides with the given shape at position. No height or mask
    /// filtering is applied.
    /// </summary>
    public void GetEntitiesTouchingCollision(CollisionShape collision, Vector2 position, List<EntityWrapper> outList)
    {
        var rectangle = collision.GetBoundingBoxRectangle(position);
        var offsetPos = position + collision.Offset;

        _searching = true;
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            var otherCollision = other.Shape;
            var otherPos = other.Position;
            if (!otherCollision.GetCollision(otherPos - offsetPos, collision).Collision) { continue; }

            outList.Add(other.Entity);
        }

        _searching = false;
    }

    /// <summary>
    /// A circle of radius 0.01 serves as a near-point probe for exact shape tests.
    /// </summary>
    private readonly CollisionCircle _overlappingPointTestCircle = new(0.01f);

    private readonly List<EntityWrapper> _entitiesOverlappingPointReuseList = new(16);

    /// <summary>
    /// Returns an empty list before the trees exist. Otherwise it collects entities whose shape
    /// contains the point, in a list that is reused across calls.
    /// </summary>
    public List<EntityWrapper> GetEntitiesOverlappingPoint(Vector2 position)
    {
        _entitiesOverlappingPointReuseList.Clear();

        if (!TreesSetup) { return _entitiesOverlappingPointReuseList; }

        var collision = _overlappingPointTestCircle;
        var offsetPosition = position + collision.Offset;

        _searchEnumerator.Reset(
            StaticTree.QueryFast(position),
            DynamicTree.QueryFast(position));

        foreach (var other in _searchEnumerator)
        {
            var otherCollision = other.Shape;
            var otherPos = other.Position;
            if (!otherCollision.GetCollision(otherPos - offsetPosition, collision).Collision) { continue; }

            _entitiesOverlappingPointReuseList.Add(other.Entity);
        }

        return _entitiesOverlappingPointReuseList;
    }

    /// <summary>
    /// Returns true at the first qualifying hit. It ignores the entity and the target,
    /// non-colliding entities, and any entity whose group mask shares a bit with mask. Unlike
    /// CheckEntityCollision, no step height is subtracted.
    /// </summary>
    public bool CheckForCollisionAtPosition(Vector2 position, float z, CollisionShape shape, CollisionMasks mask, EntityWrapper entity, EntityWrapper target)
    {
        var rectangle = shape.GetBoundingBoxRectangle(position);
        var offsetPosition = position + shape.Offset;

        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            if (other.Entity.NoEntityCollision
                || Equals(other.Entity, entity) || Equals(other.Entity, target)
                || (other.Entity.CollisionGroupMask & mask) != 0)
            {
                continue;
            }

            if (!IntervalHelper.IntervalOverlap(
                z, z + shape.Height3D,
                other.Z, other.Z + other.Shape.Height3D))
            {
                continue;
            }

            if (!other.Shape.BoundingBox.Overlaps(other.Position, shape.BoundingBox, offsetPosition))
            {
                continue;
            }

            if (!other.Shape.GetCollision(other.Position - offsetPosition, shape).Collision)
            {
                continue;
            }

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Same test as the other overload, but it uses the caller's enumerator and skips entities
    /// whose Id is in ignoreEntityIds, so callers can run it with their own enumerator instead of
    /// the shared one.
    /// </summary>
    public bool CheckForCollisionAtPosition(MultiCollisionEnumerator collisionEnumerator, Vector2 position, float z, CollisionShape shape, CollisionMasks mask, HashSet<Guid> ignoreEntityIds)
    {
        var rectangle = shape.GetBoundingBoxRectangle(position);
        var offsetPosition = position + shape.Offset;

        collisionEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in collisionEnumerator)
        {
            if (other.Entity.NoEntityCollision || ignoreEntityIds.Contains(other.Entity.Id) || (other.Entity.CollisionGroupMask & mask) != 0)
            {
                continue;
            }

            if (!IntervalHelper.IntervalOverlap(
                z, z + shape.Height3D,
                other.Z, other.Z + other.Shape.Height3D))
            {
                continue;
            }

            if (!other.Shape.BoundingBox.Overlaps(other.Position, shape.BoundingBox, offsetPosition))
            {
                continue;
            }

            if (!other.Shape.GetCollision(other.Position - offsetPosition, shape).Collision)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds each collision between other leaves and the main shape or any extra shape to the
    /// caller's list. Each extra is placed relative to position. Every other entity is added at
    /// most once: a hit on the main shape skips the extras, and only the first extra that hits is
    /// kept.
    /// </summary>
    public void CheckCollisionsAgainstEntities(Vector3 position, CollisionShape shape, List<(Vector3 Position, CollisionShape Shape)>? extras,
        CollisionMasks mask, List<(EntityWrapper Entity, CollisionData Data)> checkCollisionsReuseList)
    {
        var position2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(position2);
        var offsetPosition = position2 + shape.Offset;

        if (extras != null)
        {
            foreach (var (extraPos, extraShape) in extras)
            {
                var extraRect = extraShape.GetBoundingBoxRectangle(position2 + extraPos.ToVector2());
                // The broad-phase box grows to cover every extra, so a single tree query serves
                // all shapes.
                RectangleF.Union(ref rectangle, ref extraRect, out rectangle);
            }
        }

        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        foreach (var other in _searchEnumerator)
        {
            if ((other.Entity.CollisionGroupMask & mask) != 0) { continue; }

            var otherPos = other.Position;
            var otherZ = other.Z;
            if (IntervalHelper.IntervalOverlap(
                position.Z, position.Z + shape.Height3D,
                otherZ, otherZ + other.Shape.Height3D))
            {
                if (other.Shape.BoundingBox.Overlaps(other.Position, shape.BoundingBox, offsetPosition))
                {
                    var collision = other.Shape.GetCollision(otherPos - offsetPosition, shape);
                    if (collision.Collision)
                    {
                        checkCollisionsReuseList.Add((other.Entity, collision));
                        continue;
                    }
                }
            }

            if (extras != null)
            {
                foreach (var (extraPosition, extraShape) in extras)
                {
                    var extraOffsetPosition = position2 + extraPosition.ToVector2() + extraShape.Offset;
                    // An extra's vertical span starts at position.Z plus the extra's Z and uses
                    // the main shape's Height3D.
                    if (IntervalHelper.IntervalOverlap(
                        position.Z + extraPosition.Z, position.Z + extraPosition.Z + shape.Height3D,
                        otherZ, otherZ + other.Shape.Height3D))
                    {
                        if (other.Shape.BoundingBox.Overlaps(otherPos, extraShape.BoundingBox, extraOffsetPosition))
                        {
                            var collision = other.Shape.GetCollision(otherPos - extraOffsetPosition, extraShape);
                            if (collision.Collision)
                            {
                                // Shifting by the extra's planar offset expresses the hit point
                                // relative to the main position.
                                collision.CollisionPoint += extraPosition.ToVector2();
                                checkCollisionsReuseList.Add((other.Entity, collision));
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Movement of at least half the box width is checked in steps against StaticTree only. With
    /// width 8, testDistSq is 16, so a move of length 4 takes the stepped path. Shorter moves run
    /// one check over both trees, using a box that spans the start and end positions.
    /// </summary>
    public void CheckEntityVsTerrainCollision(EntityWrapper wrapper, ref Vector2 position, ref Vector3 velocity,
        Vector2 nextPosition, float z, CollisionMasks mask,
        CollisionShape collisionShape, Vector2 offset)
    {
        var distSq = (nextPosition - position).LengthSquared();
        var testDistSq = collisionShape.BoundingBox.Width * collisionShape.BoundingBox.Width / 4;
        if (distSq >= testDistSq)
        {
            CollisionHelper.CheckEntityVsTerrainCollisionInSteps(wrapper, ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, StaticTree);
        }
        else
        {
            // The offset is subtracted before building the bounds, consistent with the other
            // terrain queries here.
            var rectangle = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
            rectangle.Union(collisionShape.GetBoundingBoxRectangle(position - offset));
            _searchEnumerator.Reset(
                StaticTree.QueryFast(rectangle),
                DynamicTree.QueryFast(rectangle));

            CollisionHelper.CheckEntityVsTerrainCollisionNormal(wrapper, ref position, ref velocity, nextPosition, z,
                mask, collisionShape, offset, _searchEnumerator);
        }
    }

    /// <summary>
    /// Uses the same half-width threshold as the entity version. The short path, however, queries
    /// only StaticTree, and only at the next position rather than over a swept box.
    /// </summary>
    public void CheckMovableObjectVsTerrainCollision(float dt, ref Vector2 position, ref Vector3 velocity, 
        Vector2 nextPosition, float z, CollisionMasks mask,
        CollisionShape collisionShape, Vector2 offset)
    {
        var distSq = (nextPosition - position).LengthSquared();
        var testDistSq = collisionShape.BoundingBox.Width * collisionShape.BoundingBox.Width / 4;
        if (distSq >= testDistSq)
        {
            CollisionHelper.CheckMovableObjectVsTerrainCollisionInSteps(dt, ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, StaticTree);
        }
        else
        {
            var rectangle = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
            _queryRectBox.Reset(StaticTree.QueryFast(rectangle));
            
            CollisionHelper.CheckMovableObjectVsTerrainCollisionNormal(ref position, ref velocity, nextPosition, z, 
                mask, collisionShape, offset, _queryRectBox);
        }
    }

    /// <summary>
    /// Queries both trees at the shape's box around position minus offset, then lets
    /// CollisionHelper collect the collisions into resultList.
    /// </summary>
    public void GetAllCollisions(Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight, 
        List<CollisionData> resultList, Vector2 offset = new())
    {
        var pos2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(pos2 - offset);
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        CollisionHelper.GetAllCollisions(position, shape, mask, stepHeight, resultList, offset, _searchEnumerator);
    }
    
    /// <summary>
    /// Adds to the set the Id of every entity that passes the mask, height and shape tests, so an
    /// entity appears once however it was found. It filters on the leaf's cached Mask, which Update
    /// refreshes, and subtracts stepHeight from each other leaf's top. Other leaves are shifted by
    /// offset before testing.
    /// </summary>
    public void GetAllCollidingEntityIds(MultiCollisionEnumerator collisionEnumerator, 
        Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight, 
        HashSet<Guid> resultList, Vector2 offset = new())
    {
        var pos2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(pos2 - offset);
        collisionEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        var offsetPosition = position.ToVector2() + shape.Offset;

        foreach (var other in collisionEnumerator)
        {
            if ((other.Mask & mask) != 0)
            {
                continue;
            }

            var otherZ = other.Z;
            if (!IntervalHelper.IntervalOverlap(
                    position.Z, position.Z + shape.Height3D,
                    otherZ, otherZ + other.Shape.Height3D - stepHeight))
            {
                continue;
            }

            if (!other.Shape.BoundingBox.Overlaps(other.Position + offset, shape.BoundingBox, offsetPosition))
            {
                continue;
            }

            var collision = other.Shape.GetCollision(other.Position + offset - offsetPosition, shape);
            if (!collision.Collision) { continue; }

            collision.Data = other;
            resultList.Add(other.Entity.Id);
        }
    }
    
    /// <summary>
    /// Like the first GetAllCollisions overload, but it also passes the vector from the current to
    /// the previous position on to CollisionHelper.
    /// </summary>
    public void GetAllCollisions(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, CollisionMasks mask, float stepHeight, 
        List<CollisionData> resultList, Vector2 offset = new())
    {
        var pos2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(pos2 - offset);
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        CollisionHelper.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, resultList, offset, _searchEnumerator);
    }


    /// <summary>
    /// Static-tree-only variant: movable leaves are never considered.
    /// </summary>
    public void GetAllStaticCollisions(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, 
        CollisionMasks mask, float stepHeight, List<CollisionData> resultList, Vector2 offset = new())
    {
        var pos2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(pos2 - offset);
        _queryRectBox.Reset(StaticTree.QueryFast(rectangle));

        CollisionHelper.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, resultList, offset, _queryRectBox);
    }

    /// <summary>
    /// Returns the result of CollisionHelper's projectile test against both trees at the
    /// projectile's box.
    /// </summary>
    public CollisionData CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape shape, CollisionMasks mask, Vector2 offset)
    {
        var pos2 = position.ToVector2();
        var rectangle = shape.GetBoundingBoxRectangle(pos2 - offset);
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        return CollisionHelper.CheckProjectileVsTerrainCollision(pos2, position.Z, shape, mask, offset, _searchEnumerator);
    }

    /// <summary>
    /// Queries only the box at the next position, without uniting it with the current one, before
    /// handing off to CollisionHelper.
    /// </summary>
    public void CheckParticlesVsTerrainCollision(ref Vector2 position, ref Vector3 velocity, 
        Vector2 nextPosition, float z, CollisionMasks mask,
        CollisionShape collisionShape, Vector2 offset)
    {
        var rectangle = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
        _searchEnumerator.Reset(
            StaticTree.QueryFast(rectangle),
            DynamicTree.QueryFast(rectangle));

        CollisionHelper.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, _searchEnumerator);
    }

    /// <summary>
    /// Empties the trees and collections but keeps TreesSetup true. Initialize will not refill
    /// them; Update's slot scan re-adds entities gradually. It does nothing before the trees exist.
    /// </summary>
    public void Clear()
    {
        if (TreesSetup)
        {
            DynamicTree.Clear();
            StaticTree.Clear();
            TrackedEntities.Clear();
            _cleanUpList.Clear();
            _removalQueue.Clear();
        }
    }

    /// <summary>
    /// The copy holds only the two trees' read-only copies. TrackedEntities and the internal lists
    /// stay null, so Remove(int) returns at once on it.
    /// </summary>
    public CollisionSpecialGroup GetReadonlyCopy()
    {
        if (!TreesSetup) { return Empty; }
        return new CollisionSpecialGroup
        {
            TreesSetup = true,
            DynamicTree = DynamicTree.GetReadOnlyCopy(),
            StaticTree = StaticTree.GetReadOnlyCopy()
        };
    }
}
