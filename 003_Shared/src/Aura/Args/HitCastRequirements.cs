/*
 * Requirement values for hit casts: None (0) or DamageSourceIsSword (1).
 */
namespace Shared.Aura.Args;

public enum HitCastRequirements
{
    None = 0,
    DamageSourceIsSword
}
