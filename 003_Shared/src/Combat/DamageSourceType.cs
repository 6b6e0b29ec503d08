namespace Shared.Combat;

/// <summary>
/// Byte-sized because it is small enough to fit in one byte.
/// </summary>
public enum DamageSourceType : byte
{
    Impact,
    DamagingArea,
    Aura,
    Vitals
}
