/*
 * Tracks how much threat other entities have caused this entity and picks the current target from
 * that record. Update first makes sure the lazily created ThreatTable belongs to the owner. It
 * then lets UpdateTrigger add nearby triggering entities and the group leader's entries, prunes
 * entries that no longer count, decays the rest and selects the entry with the highest threat.
 * GenerateThreat and SetEntityThreatToMax add threat from outside and wake the trigger scan.
 * ThreatTable is a reference type, so copies of this struct share one table.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity.Aggro;
using Shared.Helpers;

namespace Shared.Entity.Components;

[EntityComponent]
public struct AggressiveComponent
{
    public IAggroField AggroField;
    public EntityWrapper? Target;

    /// <summary>
    /// Treated as a per-second multiplier: UpdateThreatDecay applies its square root every half
    /// second, so 0.81 becomes two steps of 0.9.
    /// </summary>
    public float ThreatDecay;
    public float ThreatDecayTimer;

    /// <summary>
    /// Counts down on each UpdateTrigger call, and no trigger scan runs while it is positive;
    /// GenerateThreat sets it to zero.
    /// </summary>
    private float _nonAggressiveTimer;
    private float _checkTriggerTimer;

    public bool MovementBasedThreat;
    public bool FleeingCreature;
    /// <summary>
    /// Reference point for breaking near-ties in GetHighestThreatEntity. It is set to the owner's
    /// position on a new trigger threat, and to the threatened entity's position in GenerateThreat.
    /// </summary>
    public Vector2 LastThreatEventPosition;

    [Unmanaged] public ThreatTable ThreatTable;

    public void Update(EntityWrapper entity)
    {
        // Must run first, because the trigger scan and target selection both read the table; a
        // table left over from a different owner is emptied here.
        CheckThreatTableIsOk(entity);
        var dt = entity.Fdt;
        UpdateTrigger(entity, dt);

        var threateningEntities = ThreatTable.ThreateningEntities;
        if (threateningEntities.Count > 0)
        {
            foreach (var entry in threateningEntities.Keys)
            {
                // An entry is dropped if its entity is removed, has no faction component, is the
                // owner itself, is flagged not to generate threat, or shares any faction bit with
                // the owner.
                if (entry.Removed ||
                    !entry.Mask.HasFlags(Component.Faction) ||
                    Equals(entry, entity) ||
                    entry.FactionComponent.EntityFlags.HasFlags(EntityFlags.DoNotGenerateThreat)
                    || entry.FactionMask.HasAnyFlags(entity.FactionMask))
                {
                    threateningEntities.Remove(entry);
                }
            }

            UpdateThreatDecay(dt);

            // Selection runs after pruning and decay, so a pruned entity cannot be chosen, but any
            // remaining entry can win, even one decayed to 0.
            Target = GetHighestThreatEntity();
        }
        else
        {
            Target = null;
        }

        if (Target is not null)
        {
            // A removed or lost target is dropped only if no ally within 10 tiles still tracks it;
            // the replacement chosen here is not checked again until the next Update.
            if (Target.Removed || AggroField.CheckIfLostTarget(entity.Position2, Target.Position2))
            {
                if (!CheckIfAllyHasTarget(entity, 10f))
                {
                    threateningEntities.Remove(Target);
                    Target = GetHighestThreatEntity();
                }
            }
        }
    }

    private void UpdateMovementBasedThreat(EntityWrapper owner, float dt)
    {
        if (!MovementBasedThreat)
            return;

        foreach (var (entity, (threatValue, position)) in ThreatTable.ThreateningEntities)
        {
            var vectorToEntity = owner.Position2 - entity.Position2;
            vectorToEntity = vectorToEntity.NormalizeReturnSafe();
            var velocity = entity.Velocity.ToVector2();
            var dot = Vector2.Dot(velocity, vectorToEntity);
            var scale = 0.03125f * dt;

            var add = dot * scale; // positive if moving towards owner, negative if moving away
            add += velocity.Length() * scale * 0.5f; // always add some threat based on speed

            ThreatTable.ThreateningEntities[entity] = (threatValue + add, position);
        }
    }

    /// <summary>
    /// Creates the table on first use. When the table names a different owner, it is handed to this
    /// entity and emptied, so threat recorded for the old owner is not reused.
    /// </summary>
    internal void CheckThreatTableIsOk(EntityWrapper entity)
    {
        if (ThreatTable is not null)
        {
            if (Equals(entity, ThreatTable.OwnerEntity))
                return;

            ThreatTable.OwnerEntity = entity;
            ThreatTable.ThreateningEntities.Clear();
            return;
        }

        ThreatTable = new ThreatTable { OwnerEntity = entity };
    }

    // used to help the owner alert other entities 
    private void UpdateTrigger(EntityWrapper entity, float dt)
    {
        // The two countdowns run in sequence: the scan timer only ticks once the non-aggressive
        // pause has run out.
        _nonAggressiveTimer -= dt;
        if (_nonAggressiveTimer > 0)
            return;

        _checkTriggerTimer -= dt;
        if (_checkTriggerTimer > 0)
            return;

        // Scans are spread to every 0.22 to 0.28 seconds with random jitter.
        _checkTriggerTimer = RandomHelper.NextFloat(SharedGlobals.Random, 0.22f, 0.28f);

        // The system's shared reuse list is cleared and refilled here, so its contents only hold
        // until another caller refills it.
        var derefTriggeringEntities = entity.System.EntityReuseList;
        derefTriggeringEntities.Clear();
        AggroField.GetTriggeringEntities(entity, derefTriggeringEntities);

        EntityWrapper? leader = null;
        // if entity is part of a group
        if (entity.Mask.HasFlags(Component.Grouped))
        {
            leader = entity.Leader;
            if (leader is not null)
            {
                var leadersThreatTable = leader.ThreatTable;
                // The leader's entries are copied only when its table really belongs to it. TryAdd
                // keeps this entity's own values for entities it already tracks.
                if (Equals(leadersThreatTable.OwnerEntity, leader))
                {
                    foreach (var (entityThreat, (threatValue, sourcePosition)) in leadersThreatTable
                                 .ThreateningEntities)
                    {
                        ThreatTable.ThreateningEntities.TryAdd(entityThreat, (threatValue, sourcePosition));
                    }
                }
            }
        }

        foreach (var triggering in derefTriggeringEntities)
        {
            if (triggering.FactionComponent.EntityFlags.HasFlags(EntityFlags.DoNotGenerateThreat))
                continue;

            // Base threat is 0.1 plus a random part scaled by 0.1; walls get only the random part.
            var scaledThreatByDistance = RandomHelper.NextFloat(SharedGlobals.Random) * 0.1f;

            var threat = 0.1f + scaledThreatByDistance;
            if (triggering.EntityFlags.HasFlags(EntityFlags.Wall))
                threat = scaledThreatByDistance;

            // Only a first sighting counts as a threat event: it moves LastThreatEventPosition to
            // the owner and passes the same threat on to the leader. Entities already in the table
            // keep their values.
            if (ThreatTable.ThreateningEntities.TryAdd(triggering, (threat, triggering.Position2)))
            {
                LastThreatEventPosition = entity.Position2;
                leader?.AddThreat(triggering, threat);
            }
        }
    }

    /// <summary>
    /// Searches a circle of searchRadiusInTiles times SharedGlobals.TileSize around the entity. An
    /// ally is any other entity with both Aggressive and Faction that shares at least one faction
    /// bit. Reads Target, so the caller only uses it while Target is set.
    /// </summary>
    private bool CheckIfAllyHasTarget(EntityWrapper wrapper, float searchRadiusInTiles)
    {
        if (!wrapper.Mask.HasFlags(Component.Faction))
            return false;

        var entitiesNearby = wrapper.System.GetEntitiesInCircleArea(wrapper.Position2,
            searchRadiusInTiles * SharedGlobals.TileSize);
        foreach (var entityNearby in entitiesNearby)
        {
            if (Equals(entityNearby, wrapper)) continue;
            if (!entityNearby.Mask.HasFlags(Component.Aggressive | Component.Faction)) continue;

            if (!entityNearby.FactionComponent.FactionMask.HasAnyFlags(wrapper.FactionComponent.FactionMask)) continue;

            var aggroFieldAlly = entityNearby.System.AggressiveComponent[entityNearby.Eid].AggroField;
            // An ally with no aggro field yields null here and does not count.
            if (aggroFieldAlly?.CheckIfLostTarget(entityNearby.Position2, Target!.Position2) == false)
                return true;
        }

        return false;
    }

    private void UpdateThreatDecay(float dt)
    {
        ThreatDecayTimer -= dt;
        if (ThreatDecayTimer > 0)
            return;

        // Example: ThreatDecay 0.64 gives a factor of 0.8, so threat 10 becomes 8 after one step
        // and 6.4 after two steps, one second later.
        var sqrtDecay = MathF.Pow(ThreatDecay, 0.5f);

        foreach (var (entity, (threatValue, lastSeenPos)) in ThreatTable.ThreateningEntities)
        {
            // Values at or below 0.0001, negative ones included, are set to 0 instead of shrinking
            // forever.
            if (threatValue > 0.0001f)
                ThreatTable.ThreateningEntities[entity] = (threatValue * sqrtDecay, lastSeenPos);
            else
                ThreatTable.ThreateningEntities[entity] = (0, lastSeenPos);
        }

        // The timer is reset rather than carried over, so any overshoot past zero is dropped.
        ThreatDecayTimer = 0.5f;
    }

    /// <summary>
    /// Threat goes into the table owned by threatenedEntity; calling this for a different entity
    /// empties the table through CheckThreatTableIsOk.
    /// </summary>
    public void GenerateThreat(EntityWrapper threateningEntity, float threatAmount, EntityWrapper threatenedEntity)
    {
        // You cannot do damage
        if (!threateningEntity.Mask.HasFlags(Component.Faction))
            return;

        if (threateningEntity.FactionComponent.EntityFlags.HasFlags(EntityFlags
                .DoNotGenerateThreat))
            return;

        // Does not generate threat on its own faction
        if (threatenedEntity.FactionComponent.FactionMask != 0 &&
            threateningEntity.FactionComponent.FactionMask.HasFlags(
                threatenedEntity.FactionComponent.FactionMask))
            return;

        CheckThreatTableIsOk(threatenedEntity);
        var threatTable = ThreatTable.ThreateningEntities;

        LastThreatEventPosition = threatenedEntity.Position2;
        // Zeroing this ends any non-aggressive pause, so UpdateTrigger scans again on its next
        // call.
        _nonAggressiveTimer = 0f;

        // A new entry records the attacker's current position; an existing entry only gains threat
        // and keeps its stored position.
        if (!threatTable.TryGetValue(threateningEntity, out var thread))
        {
            threatTable.Add(threateningEntity, (threatAmount, threateningEntity.Position2));
            return;
        }

        threatTable[threateningEntity] = (thread.threat + threatAmount, thread.lastSeenPos);
    }

    public EntityWrapper? GetHighestThreatEntity()
    {
        if (ThreatTable is null)
            return null;

        // find highest threateningEntities entry.
        var highestThreat = -1f;
        EntityWrapper? highestThreatEntity = null;
        foreach (var (entity, (threatValue, _)) in ThreatTable.ThreateningEntities)
        {
            // Starting at -1 lets entries at 0 still be chosen; an empty table gives null.
            if (threatValue < highestThreat)
                continue;

            // When a value is within 0.001 of the best so far, the entity closer to
            // LastThreatEventPosition wins, even if its value is slightly lower. Example: the best
            // is 2.0000 at distance 5, so a later 2.0005 at distance 8 is skipped.
            if (Math.Abs(threatValue - highestThreat) < 0.001f &&
                highestThreatEntity is not null &&
                Vector2.DistanceSquared(entity.Position2, LastThreatEventPosition) >
                Vector2.DistanceSquared(highestThreatEntity.Position2, LastThreatEventPosition))
                continue;

            highestThreat = threatValue;
            highestThreatEntity = entity;
        }

        return highestThreatEntity;
    }

    /// <summary>
    /// Target is left unchanged until the next Update selects again.
    /// </summary>
    public void ClearAggro(EntityWrapper entity)
    {
        CheckThreatTableIsOk(entity);
        ThreatTable.ThreateningEntities.Clear();
    }

    public void SetEntityThreatToMax(EntityWrapper threateningEntity, EntityWrapper threatenedEntity,
        float extraThreat)
    {
        if (threateningEntity.FactionComponent.EntityFlags.HasFlags(EntityFlags
                .DoNotGenerateThreat))

            return;

        CheckThreatTableIsOk(threatenedEntity);
        var highestThreat = 0f;

        // highestThreat starts at 0, so with an empty table the attacker gets just extraThreat.
        foreach (var (threat, _) in ThreatTable.ThreateningEntities.Values)
        {
            if (threat > highestThreat)
                highestThreat = threat;
        }

        // Removing the entry first makes GenerateThreat add a fresh one. Example: with A at 3, B
        // at 5 and extraThreat 1, A ends at 6 with its current position. If GenerateThreat returns
        // early, A stays removed.
        ThreatTable.ThreateningEntities.Remove(threateningEntity);

        GenerateThreat(
            threateningEntity: threateningEntity,
            threatAmount: highestThreat + extraThreat,
            threatenedEntity: threatenedEntity
        );
    }
}

/// <summary>
/// Holds one owner's threat entries; OwnerEntity lets CheckThreatTableIsOk and the group code tell
/// whether the table still belongs to the entity using it.
/// </summary>
public class ThreatTable
{
    public required EntityWrapper OwnerEntity;

    /// <summary>
    ///  Entity, threat, last seen position
    /// </summary>
    public readonly Dictionary<EntityWrapper, (float threat, Vector2 lastSeenPos)> ThreateningEntities = [];
}
