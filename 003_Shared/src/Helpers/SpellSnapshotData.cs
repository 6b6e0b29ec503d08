/*
 * Holds a spell's damage range, crit, knockback, stun, backstab and armor-piercing values.
 * CritMultiplier is required, so each initializer must set it.
 */
using Microsoft.Xna.Framework;
using Shared.Combat;

namespace Shared.Helpers;

public struct SpellSnapshotData
{
    public DamageVfx DamageVfx;
    public float CritChance;
    public required float CritMultiplier;
    public DamageTypesArray MinDamage;
    public DamageTypesArray MaxDamage;
    public float Knockback;
    public float StunPower;
    public AttackType AttackType;
    public float BackstabMultiplier;
    public float ArmorPiercing;
}
