/*
 * Appends six fixed spell definitions to a caller-supplied list: two explosions, two
 * area-of-effect fields and two instant single-target spells that only apply an aura. Each entry
 * is built with an object initializer that pairs a spell type id with the args class used for that
 * type. The list owner decides how the entries are later looked up or used.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Parameters;
using Shared.Models.Spells;
using Shared.Text;

namespace Shared.Data.Spells;

public partial class SharedDataSetup
{
    /// <summary>
    /// The list must not be null. Entries are appended in order with no check for existing ids, so
    /// calling this twice, or on a list that already holds these ids, leaves duplicates. Nothing is
    /// removed or replaced.
    /// </summary>
    public static void SetupEffectsSpells(List<SpellDataModel> spells)
    {
        // This explosion sits at the cast point with a zero offset and a radius of 32. Only the
        // fifth slot of the damage arrays is nonzero, spanning 15 to 20 at multiplier 1. Knockback
        // is on, and the hit flag includes the caster.
        spells.Add(new SpellDataModel
        {
            Id = "item:fireball_explode:0",
            DisplayName = (StringId)"Flaming Boulder Explosion",
            SpellTypeId = "spelltype:explosion",
            CastSoundEffect = "event:/hits/explosive/boulder_crash",
            SpellTypeArgs = new ExplosionSpellArgs
            {
                Radius = 32,
                RelativeCastPosition = Vector3.Zero,
            },
            SpellDuration = 5,
            AttackSpellArgs = new AttackSpellArgs()
            {
                BaseMinDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 15f, 0f, 0f, 0f, 0f),
                BaseMaxDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 20f, 0f, 0f, 0f, 0f),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = true,
                MaxTargets = 9999,
                CanKnockback = true,
                BaseKnockback = 100f,
                DamageVfx = DamageVfxType.Fire
            },
            ProjectileBaseArgs = new ProjectileBaseArgs
            {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.EnemiesAndCaster
        });

        // This fire field is raised one unit on Z, is 48 wide and 16 high, and applies the burning
        // aura. Its min and max damage are both 1, so there is no spread, and bonus damage is tied
        // to "skill:tomes". The Everyone flag lets it hit allies as well. Ticks come every 0.5
        // against a duration of 10, which is 20 intervals if both use the same unit.
        spells.Add(new SpellDataModel
        {
            Id = "aoe_fire:0",
            SpellTypeId = "spelltype:area_of_effect",
            ProjectileDisplayId = "aoe_fire",
            SpellTypeArgs = new AreaOfEffectSpellArgs
            {
                RelativeCastPosition = new Vector3(0, 0, 1f),
                Radius = 48,
                Height = 16,
                TimeBetweenTicks = .5f,
                ProjectileParticleId = "flame_aoe",
                ApplyAuraId = "aura:vulcan_scroll:burning",
                HasLightsource = true,
                CanAffectEnvironment = true,
            },
            SpellDuration = 10,
            ProjectileBaseArgs = new ProjectileBaseArgs
            {
                AttachProjectileToEntity = false,
            },
            AttackSpellArgs = new AttackSpellArgs
            {
                BaseMinDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f),
                BaseMaxDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = true,
                MaxTargets = 9999,
                DamageVfx = DamageVfxType.Fire,
                SkillTypeBonusDamage = "skill:tomes",
            },
            CanHit = ProjectileHitFlags.Everyone
        });

        // This entry has the same geometry and timing as aoe_fire but uses a different particle
        // and the poisoned aura. It sets no AttackSpellArgs, so no damage values are defined here.
        spells.Add(new SpellDataModel()
        {
            Id = "aoe_poison:0",
            SpellTypeId = "spelltype:area_of_effect",
            ProjectileDisplayId = "aoe_poison",
            SpellTypeArgs = new AreaOfEffectSpellArgs
            {
                RelativeCastPosition = new Vector3(0, 0, 1f),
                Radius = 48,
                Height = 16,
                TimeBetweenTicks = .5f,
                ProjectileParticleId = "poison_aoe_48",
                ApplyAuraId = "aura:general:poisoned",
                HasLightsource = true,
                CanAffectEnvironment = true,
            },
            SpellDuration = 10,
            ProjectileBaseArgs = new ProjectileBaseArgs
            {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.Everyone
        });

        // This entry shares its display name, sound, radius and offset with the ":0" explosion. It
        // differs in damage, 5 to 10 in the same slot, in MaxTargets, 999 instead of 9999, and in
        // its lightning damage visuals.
        spells.Add(new SpellDataModel
        {
            Id = "item:fireball_explode:elite",
            DisplayName = (StringId)"Flaming Boulder Explosion",
            SpellTypeId = "spelltype:explosion",
            CastSoundEffect = "event:/hits/explosive/boulder_crash",
            SpellTypeArgs = new ExplosionSpellArgs
            {
                Radius = 32,
                RelativeCastPosition = Vector3.Zero
            },
            SpellDuration = 5,
            AttackSpellArgs = new AttackSpellArgs
            {
                BaseMinDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 5f, 0f, 0f, 0f, 0f),
                BaseMaxDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 10f, 0f, 0f, 0f, 0f),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = true,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 100f,
                DamageVfx = DamageVfxType.Lightning
            },
            ProjectileBaseArgs = new ProjectileBaseArgs
            {
                AttachProjectileToEntity = false
            },
            CanHit = ProjectileHitFlags.EnemiesAndCaster
        });

        // This spell sets no damage. Its only effect is the aura named in ApplyAura, and
        // NoSharedFaction limits which target may receive it.
        spells.Add(new SpellDataModel
        {
            Id = "favour:tome_magic_penetration",
            SpellTypeId = "spelltype:instant_single_target",
            SpellTypeArgs = new InstantSingleTargetSpellArgs
            {
                ApplyAura = new SpellApplyAuraContext
                {
                    AuraId = "aura:favour:tome_magic_penetration"
                }
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        
        // This entry has the same shape as the previous one but uses a different aura and the
        // EnemiesAndCaster flag. In both favour entries, the AuraId is the spell Id with "aura:"
        // prepended.
        spells.Add(new SpellDataModel
        {
            Id = "favour:crossbow_hit_speed",
            SpellTypeId = "spelltype:instant_single_target",
            SpellTypeArgs = new InstantSingleTargetSpellArgs
            {
                ApplyAura = new SpellApplyAuraContext
                {
                    AuraId = "aura:favour:crossbow_hit_speed"
                }
            },
            CanHit = ProjectileHitFlags.EnemiesAndCaster
        });
    }
}
