using DorleZa.Shared.Helpers;
using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Entities.Modules;

/// <summary>
/// A straight beam from Source along Direction, at most Length long. Each Update walks the beam
/// and stops it at the first entity with a collision shape (other than the one that shoots it) or
/// at terrain higher than the beam; StopPosition is where it ends.
/// </summary>
public abstract class SharedLaserBeam
{
    private const float StepLength = 2f;
    private static readonly List<EntityWrapper> TouchingEntities = [];

    public Vector3 Source;
    public Vector3 Direction;
    public float Length;
    public float BeamWidth = 6;
    public bool ApplyKnockback;
    public Vector2? OverrideKnockbackDirection;

    public Vector3 StopPosition;
    public bool StoppedByEntity;
    public bool HitTerrain;

    /// <summary>
    /// Along the terrain edge that stopped the beam, taken across the beam.
    /// </summary>
    public Vector2 TerrainHitParallel;

    public virtual void Update(EntityWrapper sourceEntity)
    {
        StoppedByEntity = false;
        HitTerrain = false;
        StopPosition = Source;
        if (Length <= 0) return;

        var direction = Direction.NormalizeReturnSafe();
        var system = sourceEntity.System;
        for (float travelled = StepLength; ; travelled += StepLength)
        {
            var distance = Math.Min(travelled, Length);
            var point = Source + direction * distance;
            if (system.WorldHandler.HeightAtPoint(point.ToVector2(), point.Z) > point.Z)
            {
                HitTerrain = true;
                TerrainHitParallel = new Vector2(-direction.Y, direction.X);
                StopPosition = point;
                return;
            }

            foreach (var entity in system.GetEntitiesTouchingCircleArea(point.ToVector2(), BeamWidth / 2, point.Z - BeamWidth, point.Z + BeamWidth))
            {
                if (entity.Eid == sourceEntity.Eid || !entity.Mask.HasFlags(Component.Collision)) continue;
                StoppedByEntity = true;
                StopPosition = point;
                OnEntityHit(point - Source);
                return;
            }

            StopPosition = point;
            if (distance >= Length) return;
        }
    }

    /// <summary>
    /// The hit position is relative to Source.
    /// </summary>
    protected virtual void OnEntityHit(Vector3 hitPosition)
    {
    }
}
