/*
 * Holds line attack settings: offset, range, width, a required damage source type, optional growth
 * from start to end length over a time, and emitter options.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class LineAttackSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public float Range;
    public float Width;
    public Vector2 Offset;
    public required DamageSourceType DamageSourceType;
    public bool GrowOverTime;
    public float GrowthTime;
    public float StartLength;
    public float EndLength;
    public Guid? PhoenixEntityId;
    public bool UseEmitter;
    public string? ParticleEmitterId;
}
