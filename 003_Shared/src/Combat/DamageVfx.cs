/*
 * Pairs a DamageVfxType with a DamageVfxModifier for one damage effect.
 */
namespace Shared.Combat;

public struct DamageVfx
{
    public DamageVfxType Type;
    public DamageVfxModifier Modifier;
}
