using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Entity.Components;
using Shared.Entity;
using Shared.Models.Auras;

namespace BehaviorMachine;

/// <summary>
/// What the creatures' behaviours ask of the world around them.
/// </summary>
public static class EnemyUtil
{
    public const string FallenBurningAuraId = "aura:special:burning_zombie";

    /// <summary>
    /// True when no player sees the entity: none stands in its world with it inside the view
    /// (and the chunk around it) of that player.
    /// </summary>
    public static bool IsOutsideFoW(this EntityWrapper entity) => !PlayerServerService.IsInAnyPlayersView(entity.WorldId, entity.Position2);

    /// <summary>
    /// Finds the entity by id in the system, unless it is gone.
    /// </summary>
    public static bool IsEntityOk(EntitySystem system, Guid? id, [NotNullWhen(true)] out EntityWrapper? entity)
    {
        entity = id == null ? null : system.GetEntityById(id.Value);
        return entity is { Removed: false };
    }

    /// <summary>
    /// True when the entity faces within thresholdDeg of the direction.
    /// </summary>
    public static bool IsFacingDirection(EntityWrapper entity, Vector2 direction, float thresholdDeg)
    {
        if (direction == Vector2.Zero)
        {
            return false;
        }

        float difference = MathF.Abs(((direction.ToFloatDirection() - entity.Direction) % 4f + 6f) % 4f - 2f);
        return difference * 90f <= thresholdDeg;
    }

    /// <summary>
    /// True when another entity of the same faction stands within range.
    /// </summary>
    public static bool HasNearbyAllies(EntityWrapper entity, float range)
    {
        foreach (EntityWrapper other in entity.System.GetEntityWrappers())
        {
            if (!other.Equals(entity) && !other.Removed && other.FactionMask.HasAnyFlags(entity.FactionMask)
                && Vector2.Distance(other.Position2, entity.Position2) <= range)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Makes the target the one the entity hates most, above all others in its threat table.
    /// </summary>
    public static void SetMaxThreat(EntityWrapper entity, EntityWrapper? target)
    {
        if (target == null)
        {
            return;
        }

        float highest = 0f;
        foreach (var (threat, _) in entity.ThreatTable.ThreateningEntities.Values)
        {
            highest = MathF.Max(highest, threat);
        }

        entity.AddThreat(target, highest + 1f);
        entity.TargetOfAggro = target;
    }

    /// <summary>
    /// Sets the fallen alight: the burning aura of the burning zombies.
    /// </summary>
    public static void ApplyFallenBurningAura(EntityWrapper entity)
    {
        EntityAuraInfo? info = AuraDataBase.GetAuraOrNull(FallenBurningAuraId);
        if (info == null)
        {
            return;
        }

        var aura = entity.System.Bridge.GetEntityAuraInstance(info, entity.Id);
        SharedEntityAuraManager.AddAura(entity, info, aura, false);
    }

    /// <summary>
    /// The offset, for the way the entity faces, of the named directional offset (where a hand or
    /// a mouth is, for spells and effects).
    /// </summary>
    public static bool TryGetDirectionalOffset(EntityWrapper entity, string id, out Vector3 offset)
    {
        offset = default;
        if (!DirectionalOffsetsDataBase.TryGetDirectionalOffsetData(id, out var data) || data.Offsets.Length == 0)
        {
            return false;
        }

        int index = (int)MathF.Round(entity.Direction * 2f) % 8;
        offset = data.Offsets[index % data.Offsets.Length];
        return true;
    }

    /// <summary>
    /// True when no ground rises more than heightThreshold above the entity's between it and the
    /// point, in a corridor of the given width.
    /// </summary>
    public static bool HasLineOfSight(EntityWrapper entity, Vector2 to, float width, float heightThreshold)
    {
        Vector2 from = entity.Position2;
        float length = Vector2.Distance(from, to);
        int steps = Math.Max(1, (int)(length / 8f));
        float ground = HeightAt(entity.WorldId, from) + heightThreshold;
        Vector2 side = length > 0 ? new Vector2(-(to - from).Y, (to - from).X) / length * (width / 2f) : Vector2.Zero;
        for (int i = 1; i < steps; i++)
        {
            Vector2 point = Vector2.Lerp(from, to, i / (float)steps);
            if (HeightAt(entity.WorldId, point) > ground
                || HeightAt(entity.WorldId, point + side) > ground
                || HeightAt(entity.WorldId, point - side) > ground)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The height of the ground at the point of the outside world; the other worlds are flat.
    /// </summary>
    private static float HeightAt(Guid worldId, Vector2 point)
    {
        if (ObteRa.ServerRunState.OutsideWorld?.Id != worldId)
        {
            return 0f;
        }

        sbyte[,] heights = ObteRa.ServerRunState.TileHeights;
        int x = (int)(point.X / ObteRa.FarmGame.WORLD_TILE_SIZE), y = (int)(point.Y / ObteRa.FarmGame.WORLD_TILE_SIZE);
        return x < 0 || y < 0 || x >= heights.GetLength(0) || y >= heights.GetLength(1) ? 0f : heights[x, y];
    }

    /// <summary>
    /// A path node of the entity's world by its index: where it stands and how long a patrol stops
    /// there.
    /// </summary>
    public static bool TryGetPathNode(EntityWrapper entity, int index, out (Vector2 Position, float MinStopTime, float MaxStopTime) node)
    {
        node = default;
        if (!ObteRa.ServerGameState.Worlds.TryGetValue(entity.WorldId, out var world)
            || world.WorldData?.PathNodeHandler is not { } handler || !handler.TryGetNodeByIndex(index, out PathNode? pathNode))
        {
            return false;
        }

        node = (pathNode.Position.ToVector2(), pathNode.Data.MinPatrolStopTime, pathNode.Data.MaxPatrolStopTime);
        return true;
    }

    /// <summary>
    /// Heads the entity in the direction at the speed (a share of its full acceleration); a zero
    /// speed or direction stops it.
    /// </summary>
    public static void Move(EntityWrapper entity, Vector2 direction, float speed)
    {
        entity.System.General[entity.Eid].Accelerate(speed <= 0 ? Vector2.Zero : direction, speed);
        if (direction != Vector2.Zero && speed > 0)
        {
            entity.Direction = direction.ToFloatDirection();
        }
    }
}
