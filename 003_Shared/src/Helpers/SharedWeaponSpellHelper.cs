/*
 * Builds the spell descriptions that weapon attacks fire (arrows, arrow cones, javelins, thrown
 * daggers, ballista bolts, grappling hooks, tome spells, melee cones and lines, shield dashes and
 * shockwaves) from weapon, ammo and shield stats. Every Create method calls
 * DoDamageAndExtraSpellsCalculations before it touches the model. That call clears two static
 * lists, queues the caller's chain spells and any tome spells carried by the weapon and ammo, and
 * sums their damage ranges. The builder then overwrites the fields of one static SpellDataModel
 * and returns it, together with an array copy of the queued on-use spells. Because the model and
 * both lists are shared, each call rewrites the Spell object handed out by the previous call, so a
 * caller must finish with one result before building the next.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace Shared.Helpers;

public static class SharedWeaponSpellHelper
{
    /// <summary>
    /// Terrain-hit settings for arrow-like projectiles: a sheet of 48x32 frames animated through
    /// frames 0 to 3 at 1/12 s each, so the four frames take a third of a second. A new object is
    /// returned on every call, so no two spells share an instance.
    /// </summary>
    public static PersistentProjectileTerrainHit GetArrowPersistentProjectileTerrainHit()
    {
        return new PersistentProjectileTerrainHit
        {
            SpriteSheet = "media/particles/vfx/arrow_stuck",
            SpriteSheetFrameWidth = 48,
            SpriteSheetFrameHeight = 32,
            HasAnimation = true,
            AnimationFrames = new[] { 0, 1, 2, 3 },
            AnimationSecondsPerFrame = 1/12f
        };
    }

    /// <summary>
    /// Terrain-hit settings used by ballista bolts and the shield dash: no separate sprite sheet is
    /// given; the projectile's own sprite is reused and the ballista hit VFX is requested.
    /// </summary>
    public static PersistentProjectileTerrainHit GetBallistaArrowPersistentProjectileTerrainHit()
    {
        return new PersistentProjectileTerrainHit
        {
            UseProjectileSprite = true,
            PlayBallistaHitVfx = true
        };
    }

    /// <summary>
    /// On-use spells queued by AddExtraSpells for CastType.OnUse tomes. The list is cleared at the
    /// start of every damage calculation and copied with ToArray into each WeaponSpellsData.
    /// </summary>
    private static readonly List<OnUseSpell> ReuseOnUseSpellsList = [];
    /// <summary>
    /// Chain spells for the spell being built: the caller's spellChain comes first, then OnHit tome
    /// spells from the weapon and the ammo. The list is copied to SpellDataModel.ChainSpells, or
    /// merged after the database chain in CreateTomeAttackSpell.
    /// </summary>
    private static readonly List<(SpellEvent spellEvent, string spellId, Target)> ReuseSpellChain = [];
    /// <summary>
    /// The single model that every builder fills and returns; the initial Id and CanHit are
    /// replaced on every build. A field a builder does not assign keeps its value from the previous
    /// build, which is why the builders explicitly set or null fields they do not use.
    /// </summary>
    private static readonly SpellDataModel SpellDataModel = new SpellDataModel()
    {
        Id = "temp",
        CanHit = ProjectileHitFlags.NoSharedFaction,
        SpellTypeArgs = null
    };

    /// <summary>
    /// Queues the item's tome spell only when the item carries both CastSpellTomeArgs (how and when
    /// to cast) and SpellTomeArgs (which spell); if either is missing, nothing is queued.
    /// </summary>
    private static void AddExtraSpells(WeaponStats weapon)
    {
        if (!weapon.CastSpellTomeArgs.HasValue)
            return;

        SpellTomeArgs? spellTomeArgs = weapon.SpellTomeArgs;
        if (spellTomeArgs == null)
            return;

        CastSpellTomeArgs tome = weapon.CastSpellTomeArgs.Value;
        bool passedProbability = true;
        // Probability works as a chance against a roll in [0,1). With Probability 0.3, a roll of
        // 0.5 gives 0.2 > 0 and the spell is skipped, while a roll of 0.2 gives -0.1 and it is
        // kept; Probability 1 or more always passes. A null Probability is never checked, so the
        // spell always passes.
        if (tome.Probability.HasValue && SharedGlobals.Random.NextSingle() - tome.Probability is > 0)
            passedProbability = false;

        if (!passedProbability)
            return;

        switch (tome.CastType)
        {
            // OnHit tomes become a chain spell fired on tome.SpellEvent and aimed at
            // Target.Target, whatever spellTomeArgs.Target says.
            case CastType.OnHit:
                ReuseSpellChain.Add((tome.SpellEvent, spellTomeArgs.SpellId, Target.Target));
                break;
            // OnUse tomes become an on-use spell that keeps the target given in the tome args.
            case CastType.OnUse:
                ReuseOnUseSpellsList.Add(new OnUseSpell
                {
                    Target = spellTomeArgs.Target,
                    SpellId = spellTomeArgs.SpellId
                });
                break;
            // Any other CastType value throws, so a new cast type needs its own case here before
            // items use it.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Returns the summed minimum and maximum damage of weapon and ammo and, as a side effect,
    /// refills both static lists. Either item may be null; with both null the result is two freshly
    /// constructed DamageTypesArray values and only the caller's chain is queued.
    /// </summary>
    private static (DamageTypesArray MinDamage, DamageTypesArray MaxDamage) DoDamageAndExtraSpellsCalculations(
        WeaponStats weapon, WeaponStats ammo, (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        // Both lists are static, so they are cleared first; otherwise the previous build's chain
        // and on-use spells would carry over into this one.
        ReuseOnUseSpellsList.Clear();
        ReuseSpellChain.Clear();
        // The caller's chain spells are added before any tome spells, so they come first in the
        // resulting ChainSpells.
        if (spellChain != null)
            foreach ((SpellEvent spellEvent, string spellId, Target target) sc in spellChain)
                ReuseSpellChain.Add(sc);

        DamageTypesArray min = new DamageTypesArray();
        DamageTypesArray max = new DamageTypesArray();

        if (weapon != null)
        {
            AddExtraSpells(weapon);

            // Weapon damage counts only when both range arrays are set. A weapon with either array
            // missing adds no damage, but its tome spell has already been queued above.
            DamageTypeRanges damageRanges = weapon.DamageRanges;
            // Melee spells will use their own damage array
            if (damageRanges.MaxDamage != null && damageRanges.MinDamage != null)
            {
                min += weapon.DamageRanges.MinDamage;
                max += weapon.DamageRanges.MaxDamage;
            }
        }

        // we provide ammo as separate argument as it is common that ammo will have extra spell data
        if (ammo != null)
        {
            // The ammo is processed after the weapon, so the ammo's tome spell follows the
            // weapon's in each list.
            AddExtraSpells(ammo);
            // add ammo damage
            min += ammo.DamageRanges.MinDamage;
            max += ammo.DamageRanges.MaxDamage;
        }

        return (min, max);
    }

    /// <summary>
    /// Builds one straight arrow. A perfect arrow can hit two targets instead of one and always
    /// uses the Normal hit VFX. Without a weapon, StunPower is 0 and the VFX falls back to Small.
    /// </summary>
    public static WeaponSpellsData CreateArrowSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        float damageMultiplier = 1,
        string skillId = null,
        bool isPerfectArrow = false,
        float velocityScale = 1f,
        float durationScale = 1f,
        (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        SpellDataModel.Id = "item:arrow";
        SpellDataModel.SpellTypeId = "spelltype:single_projectile_attack";
        SpellDataModel.SpellDuration = 2f;
        // A fresh ProjectileBaseArgs drops settings such as AttachProjectileToEntity or
        // IgnoreTerrain left on the shared model by a melee or shockwave build.
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs();
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Range,
            CanCrit = true,
            MaxTargets = isPerfectArrow ? 2 : 1,
            SkillTypeBonusDamage = skillId,

            CanKnockback = true,
            BaseKnockback = 60,

            DamageMultiplier = damageMultiplier,

            DamageVfx = DamageVfxType.PhysicalHit,
            DamageVfxModifier = isPerfectArrow
                ? DamageVfxModifier.Normal // isPerfect so make it the largest modifier
                : weapon != null
                    ? weapon.DamageVfxModifier
                    : DamageVfxModifier.Small, // No weapon (such as a Sling) so just make the default hit vfx
            AttackTypeBonusScale = attackTypeBonusScale,
            SkipEntityStats = false,
            StunPower = weapon?.StunPower ?? 0
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = "arrow";
        // Speed and lifetime scale independently. For example, velocityScale 0.75 gives 512 × 0.75
        // = 384, and durationScale 1.5 gives an override duration of 2 × 1.5 = 3 s.
        SpellDataModel.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            ProjectileVelocity = 512 * velocityScale,
            PersistentProjectileTerrainHit = GetArrowPersistentProjectileTerrainHit(),
            OverrideSpellDuration = 2f * durationScale
        }; // time is derived from speed and distance

        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        // ToArray copies the list into a new array, so the spell keeps its chain after the next
        // build clears ReuseSpellChain; an empty list gives null rather than an empty array.
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        // Sounds are cleared because a tome or grappling-hook build may have loaded them into the
        // shared model through SetDataFromModel.
        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        // A new WeaponSpellsData is created each call, but its Spell refers to the shared
        // SpellDataModel.
        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Fires three arrows at -12, 0 and 12 degrees from the caster's facing, launched from an
    /// offset of (0, 2, 0) relative to the caster. There is no spellChain parameter, so the chain
    /// holds only OnHit tome spells. Without a weapon the hit VFX defaults to Normal, not Small as
    /// for single arrows.
    /// </summary>
    public static WeaponSpellsData CreateArrowConeSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        float damageMultiplier = 1,
        string skillId = null,
        float velocityScale = 1f,
        float durationScale = 1f)
    {
        var (damageMin, damageMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo);

        SpellDataModel.Id = "item:arrow_cone";
        SpellDataModel.SpellTypeId = "spelltype:multiple_projectile_attack";
        SpellDataModel.SpellDuration = 0.4f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs();
        // ArmorPiercing is 1 minus the multiplier: damageMultiplier 0.6 gives 0.4, 1 gives 0, and
        // 1.5 gives -0.5.
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = damageMin,
            BaseMaxDamage = damageMax,
            AttackType = AttackType.Range,
            SkillTypeBonusDamage = skillId,
            CanCrit = true,
            MaxTargets = 1,
            CanKnockback = true,
            BaseKnockback = 120,

            DamageMultiplier = damageMultiplier,
            DamageVfx = DamageVfxType.PhysicalHit,
            DamageVfxModifier = weapon?.DamageVfxModifier ?? DamageVfxModifier.Normal,
            AttackTypeBonusScale = attackTypeBonusScale,
            StunPower = weapon?.StunPower ?? 0,
            SkipEntityStats = false,
            ArmorPiercing = (1 - damageMultiplier) // Inverses damage to armor so high damage will make the arrow hit armor less
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = "arrow";
        // Speed is 356 × velocityScale and the override duration is 0.4 × durationScale; both are
        // scaled separately, as for single arrows.
        SpellDataModel.SpellTypeArgs = new MultipleProjectileSpellArgs
        {
            RelativeCastPosition = new Vector3(0, 2, 0),
            IsRelativeToCasterForward = true,
            ProjectileVelocity = 356 * velocityScale,
            PersistentProjectileTerrainHit = GetArrowPersistentProjectileTerrainHit(), // time is derived from speed and distance
            DirectionsAreRelativeToCasterDirection = true,
            AnglesDeg = [-12, 0, 12],
            ProjectileCollisionCircleRadius = 4,
            OverrideSpellDuration = 0.4f * durationScale
        };
        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Same shape as CreateArrowSpell, but with AttackType.Throwing and the "ballista_arrow"
    /// display. MaxTargets stays at 1 even for a perfect throw; isPerfectArrow only switches the
    /// hit VFX to Normal.
    /// </summary>
    public static WeaponSpellsData CreateJavelinSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        float damageMultiplier = 1,
        string skillId = null,
        bool isPerfectArrow = false,
        float velocityScale = 1f,
        float durationScale = 1f,
        (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        SpellDataModel.Id = "item:javelin";
        SpellDataModel.SpellTypeId = "spelltype:single_projectile_attack";
        SpellDataModel.SpellDuration = 2f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs();
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Throwing,
            CanCrit = true,
            MaxTargets = 1,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 60,

            DamageMultiplier = damageMultiplier,

            DamageVfx = DamageVfxType.PhysicalHit,
            DamageVfxModifier = isPerfectArrow
                ? DamageVfxModifier.Normal // isPerfect so make it the largest modifier
                : weapon != null
                    ? weapon.DamageVfxModifier
                    : DamageVfxModifier.Small, // No weapon (such as a Sling) so just make the default hit vfx
            AttackTypeBonusScale = attackTypeBonusScale,
            SkipEntityStats = false,
            StunPower = weapon?.StunPower ?? 0
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = "ballista_arrow";
        SpellDataModel.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            ProjectileVelocity = 512 * velocityScale,
            PersistentProjectileTerrainHit = GetArrowPersistentProjectileTerrainHit(),
            OverrideSpellDuration = 2f * durationScale
        }; // time is derived from speed and distance

        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// A ranged single projectile that lasts 0.25 s and flies at a fixed 512 × 0.8 = 409.6. No
    /// OverrideSpellDuration is set and no caller chain is accepted, so only OnHit tome spells are
    /// chained.
    /// </summary>
    public static WeaponSpellsData CreateDaggerThrowSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        float damageMultiplier = 1,
        string skillId = null,
        bool isPerfectArrow = false,
        float velocityScale = 1f,
        float durationScale = 1f)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo);

        SpellDataModel.Id = "item:dagger_throw";
        SpellDataModel.SpellTypeId = "spelltype:single_projectile_attack";
        SpellDataModel.SpellDuration = 0.25f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs();
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Range,
            CanCrit = true,
            MaxTargets = 1,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 60,

            DamageMultiplier = damageMultiplier,

            DamageVfx = DamageVfxType.PhysicalHit,
            DamageVfxModifier = isPerfectArrow
                ? DamageVfxModifier.Normal // isPerfect so make it the largest modifier
                : weapon != null
                    ? weapon.DamageVfxModifier
                    : DamageVfxModifier.Small, // No weapon (such as a Sling) so just make the default hit vfx
            AttackTypeBonusScale = attackTypeBonusScale,
            StunPower = weapon?.StunPower ?? 0,
            SkipEntityStats = false
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = "dagger";
        SpellDataModel.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            ProjectileVelocity = 512 * 0.8f,
            PersistentProjectileTerrainHit = GetArrowPersistentProjectileTerrainHit(),
        }; // time is derived from speed and distance

        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// The Id depends only on homing ("ballista:homing" or "ballista:straight"). The hit VFX is
    /// always Normal with DamageVfx null, whatever the weapon's own modifier is.
    /// </summary>
    public static WeaponSpellsData CreateBallistaArrowSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        float damageMultiplier = 1,
        string skillId = null,
        bool homing = false)
    {
        var (damageMin, damageMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo);

        SpellDataModel.Id = homing ? "ballista:homing" : "ballista:straight";
        SpellDataModel.SpellTypeId = "spelltype:single_projectile_attack";
        SpellDataModel.SpellDuration = 2.5f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs();
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = damageMin,
            BaseMaxDamage = damageMax,
            AttackType = AttackType.Range,
            CanCrit = true,
            MaxTargets = 1,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 60,
            DamageMultiplier = damageMultiplier,
            SkipEntityStats = false,
            StunPower = weapon?.StunPower ?? 0,
            AttackTypeBonusScale = attackTypeBonusScale,
            DamageVfx = null,
            DamageVfxModifier = DamageVfxModifier.Normal,
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = "ballista_arrow";
        // Both IsHoming and HomingTurnRate are set on every build; the turn rate of 0.22 is passed
        // even when homing is false. The collision shape is 16 long with radius 6 at a fixed speed
        // of 448.
        SpellDataModel.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            // Ballista often fires with "even distances" between it and its target
            // This causes its arrows to spawn inside of its target's collision
            // So we force its arrows to spawn visually on the top of their target to fix the collision issue
            RelativeCastPosition = new Vector3(0, 0, 1), // meters
            ProjectileVelocity = 448,

            PersistentProjectileTerrainHit = GetBallistaArrowPersistentProjectileTerrainHit(),
            ProjectileCollisionLength = 16,
            ProjectileCollisionCircleRadius = 6,

            IsHoming = homing,
            HomingTurnRate = 0.22f
        }; // time is derived from speed and distance

        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Loads the weapon tome's spell (the charged variant when isFullyCharged) into the shared
    /// model, then rescales its range. It throws ArgumentException when the weapon has no
    /// SpellTomeArgs.
    /// </summary>
    public static WeaponSpellsData CreateGrapplingHookSpell(WeaponStats weapon, string skillId = null, bool isFullyCharged = false, float rangeModifier = 1f)
    {
        if (weapon.SpellTomeArgs == null)
            throw new ArgumentException("CreateGrapplingHookSpell: Weapon does not have spell tome args set.");

        // The damage result is discarded; the call only resets the lists and queues tome spells.
        // Only the on-use spells reach the result, because the queued chain spells are never
        // attached to the model here.
        DoDamageAndExtraSpellsCalculations(weapon, null);

        SpellDataModel.SetDataFromModel(SpellDataBase.GetSpellOrMissing(isFullyCharged ? weapon.SpellTomeArgs.ChargedSpellId : weapon.SpellTomeArgs.SpellId));

        if (SpellDataModel.SpellTypeArgs is LineGrappleHookSpellArgs lineGrappleHookArgs)
        {
            // A new args object is built from the loaded one, so the scaling below changes this
            // copy and leaves the instance read from SpellDataModel untouched.
            LineGrappleHookSpellArgs lineGrappleHook = new()
            {
                AngleDeg = lineGrappleHookArgs.AngleDeg,
                OverrideSpellDuration = lineGrappleHookArgs.OverrideSpellDuration,
                ParticleTrailEmitterId = lineGrappleHookArgs.ParticleTrailEmitterId,
                ProjectileCollisionCircleRadius = lineGrappleHookArgs.ProjectileCollisionCircleRadius,
                ProjectileCollisionHeight = lineGrappleHookArgs.ProjectileCollisionHeight,
                RelativeCastPosition = lineGrappleHookArgs.RelativeCastPosition,
                Speed = lineGrappleHookArgs.Speed,
                UseParticleTrail = lineGrappleHookArgs.UseParticleTrail
            };
            // Distance is duration × speed × rangeModifier, speed is scaled by rangeModifier, and
            // dividing gives back the original duration, so only the reach changes. Example:
            // duration 0.5, speed 400 and modifier 1.5 give distance 300, speed 600 and duration
            // 300 / 600 = 0.5. If speed or modifier is 0, the float division yields NaN.
            lineGrappleHook.OverrideSpellDuration = SpellDataModel.SpellDuration * lineGrappleHook.Speed * rangeModifier;
            lineGrappleHook.Speed *= rangeModifier;
            lineGrappleHook.OverrideSpellDuration /= lineGrappleHook.Speed;
            SpellDataModel.SpellTypeArgs = lineGrappleHook;
        }

        // Only the skill id is overridden; a loaded spell without AttackSpellArgs is returned as
        // the database defines it.
        if (SpellDataModel.AttackSpellArgs != null)
            SpellDataModel.AttackSpellArgs.SkillTypeBonusDamage = skillId;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Loads the tome's database spell (the charged variant when isFullyCharged), applies skillId,
    /// and appends the caller's chain and OnHit tome spells after the spell's own chain. It throws
    /// ArgumentException when SpellTomeArgs is missing.
    /// </summary>
    public static WeaponSpellsData CreateTomeAttackSpell(WeaponStats weapon, WeaponStats ammo, string skillId = null, bool isFullyCharged = false,
        (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        if (weapon.SpellTomeArgs == null)
            throw new ArgumentException("CreateTomeAttackSpell: Weapon does not have spell tome args set.");

        // The summed damage is discarded, so the spell keeps the damage that the loaded database
        // model provides; the call is needed for its refilled lists.
        DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        SpellDataModel.SetDataFromModel(SpellDataBase.GetSpellOrMissing(isFullyCharged ? weapon.SpellTomeArgs.ChargedSpellId : weapon.SpellTomeArgs.SpellId));

        if (SpellDataModel.AttackSpellArgs != null)
        {
            SpellDataModel.AttackSpellArgs.SkillTypeBonusDamage = skillId;

            // The database chain is inserted in reverse at index 0 so that it keeps its order
            // ahead of the queued spells. Example: database [A, B] and queued [C] become [B, C],
            // then [A, B, C]. When nothing is queued, or the spell has no AttackSpellArgs, the
            // database chain is left as loaded.
            if (ReuseSpellChain.Count > 0)
            {
                if (SpellDataModel.ChainSpells != null)
                    for (int i = SpellDataModel.ChainSpells.Length - 1; i >= 0; i--)
                        ReuseSpellChain.Insert(0, SpellDataModel.ChainSpells[i]);

                SpellDataModel.ChainSpells = ReuseSpellChain.ToArray();
            }
        }

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// A melee cone attached to the caster that ignores terrain and can hit up to 99 targets. Any
    /// extraDamageArrays are added on top of the weapon and ammo sums.
    /// </summary>
    public static WeaponSpellsData CreateConeAttackSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        (DamageTypesArray MinDamageArray, DamageTypesArray MaxDamageArray)? extraDamageArrays = null,
        float damageMultiplier = 1f,
        string skillId = null,
        float duration = 0.15f,
        (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        if (extraDamageArrays.HasValue)
        {
            bMin += extraDamageArrays.Value.MinDamageArray;
            bMax += extraDamageArrays.Value.MaxDamageArray;
        }

        SpellDataModel.Id = "player_attack_one_hand";
        SpellDataModel.SpellTypeId = "spelltype:cone_attack";
        SpellDataModel.SpellDuration = duration;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs()
        {
            AttachProjectileToEntity = true,
            IgnoreTerrain = true
        };
        // Knockback is enabled only when the weapon's BaseKnockback is above 0; with no weapon
        // there is no knockback at all.
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs()
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Melee,
            CanCrit = true,
            MaxTargets = 99,
            SkillTypeBonusDamage = skillId,
            CanKnockback = weapon != null ? weapon.BaseKnockback > 0 : false,
            BaseKnockback = weapon != null ? weapon.BaseKnockback : 0,
            DamageMultiplier = damageMultiplier,
            DamageVfxModifier = weapon != null ? weapon.DamageVfxModifier : DamageVfxModifier.Normal,
            StunPower = weapon?.StunPower ?? 0,
            SkipEntityStats = false,
            AttackTypeBonusScale = attackTypeBonusScale,
            DamageVfx = null
        };
        // The cone is shown through the "player_attack1" VFX with no projectile display, and
        // SpellTypeArgs is nulled so args from the previous build are not kept.
        SpellDataModel.ProjectileSpacVfxId = "player_attack1";
        SpellDataModel.ProjectileDisplayId = null;
        SpellDataModel.SpellTypeArgs = null;
        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null; ;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Damage comes only from the shield's BlockStrength, placed in the fourth slot of
    /// DamageTypesArray. The hit has a fixed knockback of 160 and a stun power of 0.5.
    /// </summary>
    public static WeaponSpellsData CreateShieldDashAttackSpell(ShieldStats shield, float attackTypeBonusScale, float damageMultiplier, string skillId, float duration, (SpellEvent spellEvent, string spellId)[] spellChain = null)
    {
        // With no weapon or ammo, DoDamageAndExtraSpellsCalculations only resets the shared lists
        // and queues the caller's chain spells, aimed at Target.Target; its damage is not used.
        DoDamageAndExtraSpellsCalculations(null, null, spellChain?.Select(sc => (sc.spellEvent, sc.spellId, Target.Target)).ToArray());
        // Example: BlockStrength 20 gives a range of 20 to 22 (20 × 1.1). A null shield gives 0 to
        // 0.1.
        DamageTypesArray min = new (0, 0, 0, shield != null ? shield.BlockStrength : 0, 0, 0, 0, 0, 0);
        DamageTypesArray max = new (0, 0, 0, shield != null ? shield.BlockStrength * 1.1f : 0.1f, 0, 0, 0, 0, 0);

        SpellDataModel.Id = "player_shield_dash";
        SpellDataModel.SpellTypeId = "spelltype:cone_attack";
        SpellDataModel.SpellDuration = duration;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs()
        {
            AttachProjectileToEntity = true,
            IgnoreTerrain = true
        };
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs()
        {
            BaseMinDamage = min,
            BaseMaxDamage = max,
            AttackType = AttackType.Shield,
            CanCrit = true,
            MaxTargets = 99,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 160,
            DamageMultiplier = damageMultiplier,
            DamageVfx = null,
            DamageVfxModifier = DamageVfxModifier.Normal,
            StunPower = 0.5f,
            SkipEntityStats = false,
            AttackTypeBonusScale = attackTypeBonusScale
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = null;
        // The shield dash uses a single projectile at speed 320 with the ballista terrain-hit
        // settings and no display id.
        SpellDataModel.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            RelativeCastPosition = new Vector3(0, 0, 1), // meters
            ProjectileVelocity = 320,
            PersistentProjectileTerrainHit = GetBallistaArrowPersistentProjectileTerrainHit()
        };

        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null; ;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Identical to CreateConeAttackSpell except for the "spelltype:line_attack" type. Knockback is
    /// always enabled here, even when the weapon's BaseKnockback is 0 or there is no weapon.
    /// </summary>
    public static WeaponSpellsData CreateLineAttackSpell(
        WeaponStats weapon,
        WeaponStats ammo,
        float attackTypeBonusScale,
        (DamageTypesArray MinDamageArray, DamageTypesArray MaxDamageArray)? extraDamageArrays = null,
        float damageMultiplier = 1f,
        string skillId = null,
        float duration = 0.15f,
        (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        if (extraDamageArrays.HasValue)
        {
            bMin += extraDamageArrays.Value.MinDamageArray;
            bMax += extraDamageArrays.Value.MaxDamageArray;
        }

        SpellDataModel.Id = "player_attack_one_hand";
        SpellDataModel.SpellTypeId = "spelltype:line_attack";
        SpellDataModel.SpellDuration = duration;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs()
        {
            AttachProjectileToEntity = true,
            IgnoreTerrain = true
        };
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs()
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Melee,
            CanCrit = true,
            MaxTargets = 99,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = weapon != null ? weapon.BaseKnockback : 0,
            DamageMultiplier = damageMultiplier,
            DamageVfxModifier = weapon != null ? weapon.DamageVfxModifier : DamageVfxModifier.Normal,
            StunPower = weapon?.StunPower ?? 0,
            SkipEntityStats = false,
            AttackTypeBonusScale = attackTypeBonusScale,
            DamageVfx = null
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = null;
        // SpellTypeArgs is nulled so projectile or shockwave args from the previous build are not
        // kept.
        SpellDataModel.SpellTypeArgs = null;
        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// A ground shockwave that does not follow the caster and collides with terrain. It lasts 0.1 s
    /// with a knockback of 300 and can hit up to 99 targets.
    /// </summary>
    public static WeaponSpellsData CreateShockwaveSpell(WeaponStats weapon, WeaponStats ammo, float attackTypeBonusScale, float damageMultiplier = 1, string skillId = null, (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        SpellDataModel.Id = "shockwave";
        SpellDataModel.SpellTypeId = "spelltype:linear_shockwave";
        SpellDataModel.SpellDuration = 0.1f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs()
        {
            AttachProjectileToEntity = false,
            IgnoreTerrain = false
        };
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Melee,
            CanCrit = true,
            MaxTargets = 99,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 300,
            DamageMultiplier = damageMultiplier,
            DamageVfx = null,
            DamageVfxModifier = DamageVfxModifier.Normal,
            AttackTypeBonusScale = attackTypeBonusScale,
            SkipEntityStats = false,
            StunPower = weapon?.StunPower ?? 0
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = null;
        // With ticks every 0.1 s, the 0.1 s duration covers one tick interval.
        SpellDataModel.SpellTypeArgs = new LinearShockwaveSpellArgs()
        {
            TimeBetweenTicks = 0.1f
        };
        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }

    /// <summary>
    /// Same as CreateShockwaveSpell except for the "linear_shockwave" Id and a 0.5 s duration,
    /// which covers five 0.1 s tick intervals.
    /// </summary>
    public static WeaponSpellsData CreateLinearShockwaveSpell(WeaponStats weapon, WeaponStats ammo, float attackTypeBonusScale, float damageMultiplier = 1, string skillId = null, (SpellEvent spellEvent, string spellId, Target)[] spellChain = null)
    {
        var (bMin, bMax) = DoDamageAndExtraSpellsCalculations(weapon, ammo, spellChain);

        SpellDataModel.Id = "linear_shockwave";
        SpellDataModel.SpellTypeId = "spelltype:linear_shockwave";
        SpellDataModel.SpellDuration = 0.5f;
        SpellDataModel.ProjectileBaseArgs = new ProjectileBaseArgs()
        {
            AttachProjectileToEntity = false,
            IgnoreTerrain = false
        };
        SpellDataModel.AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = bMin,
            BaseMaxDamage = bMax,
            AttackType = AttackType.Melee,
            CanCrit = true,
            MaxTargets = 99,
            SkillTypeBonusDamage = skillId,
            CanKnockback = true,
            BaseKnockback = 300,
            DamageMultiplier = damageMultiplier,
            DamageVfx = null,
            DamageVfxModifier = DamageVfxModifier.Normal,
            AttackTypeBonusScale = attackTypeBonusScale,
            SkipEntityStats = false,
            StunPower = weapon?.StunPower ?? 0
        };
        SpellDataModel.ProjectileSpacVfxId = null;
        SpellDataModel.ProjectileDisplayId = null;
        SpellDataModel.SpellTypeArgs = new LinearShockwaveSpellArgs()
        {
            TimeBetweenTicks = 0.1f
        };
        SpellDataModel.CanHit = ProjectileHitFlags.NoSharedFaction;
        SpellDataModel.ChainSpells = ReuseSpellChain.Count > 0 ? ReuseSpellChain.ToArray() : null;

        SpellDataModel.CastSoundEffect = null;
        SpellDataModel.CastSoundEffects = null;

        return new WeaponSpellsData
        {
            OnUseSpells = ReuseOnUseSpellsList.Count > 0 ? ReuseOnUseSpellsList.ToArray() : null,
            Spell = SpellDataModel
        };
    }
}
