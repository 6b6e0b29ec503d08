/*
 * Fills a caller's list with spell definitions written out as literal SpellDataModel values.
 * SetupObjectsSpells adds the spells cast by ballistas, catapults, traps, pots, thrown objects,
 * spike bushes, fruit, explosive projectiles, vents and the lightning staff. SetupSpecialSpells
 * adds tile, crop and construction placement, progression, boss and raid actions, plus throwing,
 * shockwave, dash and on-hit aura spells. Neither method reads the list or returns anything. Each
 * call appends new objects with List.Add in source order, so calling a method twice on one list
 * puts every Id in twice. Every entry pairs its SpellTypeId string with the args class of the same
 * name, such as an explosion id with ExplosionSpellArgs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Spells;
using Shared.Text;

namespace Shared.Data.Spells
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Appends fifteen spells. A null list throws NullReferenceException at the first Add. The
        /// helper that builds PersistentProjectileTerrainHit is called once for each ballista
        /// entry. The two throw_object_catapulted entries differ only in AttackType, Siege against
        /// Throwing. Both deal exactly 1 Siege damage because their minimum and maximum are both 1.
        /// catapult_impact_explosion uses the same 32 radius, sound and shockwave_small vfx, but
        /// rolls 15 to 20 Siege and uses AttackType.Throwing. The explosive pot's damage types add
        /// up to 20 + 40 = 60 at minimum and 26 + 46 = 72 at maximum, and it is the only explosion
        /// here that sets StunPower, at 0.25.
        /// </summary>
        public static void SetupObjectsSpells(List<SpellDataModel> spells)
        {
            //* ballista spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "ballista:homing",

                SpellTypeId = "spelltype:single_projectile_attack",

                ProjectileDisplayId = "ballista_arrow",

                SpellTypeArgs = new SingleProjectileSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 448,
                    PersistentProjectileTerrainHit = SharedWeaponSpellHelper.GetBallistaArrowPersistentProjectileTerrainHit(),
                    ProjectileCollisionCircleRadius = 10f,
                    IsHoming = true
                    
                },

                SpellDuration = 5f,

                AttackSpellArgs = new AttackSpellArgs()
                {
                    SkipEntityStats = true,
                    BaseMinDamage = new DamageTypesArray
                        {{DamageType.Force, 10},},
                    BaseMaxDamage = new DamageTypesArray
                        {{DamageType.Force, 20},},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Range,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60
                },

                ProjectileBaseArgs = new ProjectileBaseArgs()
                {
                    AttachProjectileToEntity = false,
                },

                CanHit = ProjectileHitFlags.NoSharedFaction,
            });


            // Matches ballista:homing above field for field except for IsHoming, so a change to
            // speed, damage, radius or knockback has to go into both entries to keep the pair
            // alike. The speed times the duration, 448 × 5, gives 2240 distance units. Damage
            // rolls between 10 and 20 Force with no crit and a single target, and SkipEntityStats
            // is set on both entries. The knockback of 60 is the same value the explosion entries
            // in this method use.
            spells.Add(new SpellDataModel()
            {
                Id = "ballista:straight",

                SpellTypeId = "spelltype:single_projectile_attack",

                ProjectileDisplayId = "ballista_arrow",

                SpellTypeArgs = new SingleProjectileSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 448,
                    PersistentProjectileTerrainHit = SharedWeaponSpellHelper.GetBallistaArrowPersistentProjectileTerrainHit(),
                    ProjectileCollisionCircleRadius = 10f,
                    IsHoming = false
                },

                SpellDuration = 5f,

                AttackSpellArgs = new AttackSpellArgs()
                {
                    SkipEntityStats = true,
                    BaseMinDamage = new DamageTypesArray
                        {{DamageType.Force, 10},},
                    BaseMaxDamage = new DamageTypesArray
                        {{DamageType.Force, 20},},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Range,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60
                },

                ProjectileBaseArgs = new ProjectileBaseArgs()
                {
                    AttachProjectileToEntity = false,
                },

                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            //* catapult spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "catapult_impact_explosion",
                SpellTypeId = "spelltype:explosion",

                CastSoundEffect = "event:/hits/explosive/boulder_crash",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "shockwave_small"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Siege, 15},},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Siege, 20},},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Throwing,
                    CanCrit = true,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });

            //* coal trap spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "coaltrap:0",
                SpellTypeId = "spelltype:cone_attack",

                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    AngularWidth = 6,
                    Range = 16,

                    RelativeCastPosition = new Vector3(0, 0, 1),
                    DistanceOffset = 0f
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Cold, 1}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Cold, 2}},
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99, // nolimit
                    CanKnockback = false,
                    DamageMultiplier = 1,
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = true, IgnoreTerrain = true },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            //pot spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "explosive_pot_explosion",
                DisplayName = (StringId)"Explosion",

                SpellTypeId = "spelltype:explosion",

                CastSoundEffect = "event:/hits/explosive/bombs",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 48f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "vfx_explosion1"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Fire, 20}, {DamageType.Siege, 40}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Fire, 26}, {DamageType.Siege, 46}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Siege,
                    CanCrit = false,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                    SkipEntityStats = true,
                    StunPower = 0.25f
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });


            // Unlike the explosion entries, which last 0.15 and set CanHit to EnemiesAndCaster,
            // this area lasts 10 with 0.5 between ticks, giving 10 / 0.5 = 20 tick intervals, and
            // CanHit is Everyone. Its 48 radius equals the explosive pot's blast radius. Of the
            // two area-of-effect entries in this method, only this one names an aura id, turns on
            // HasLightsource and sets CanAffectEnvironment to true. It shares the "skill:throwing"
            // SkillTypeBonusDamage string with the throw_object entry in SetupSpecialSpells.
            // MaxTargets is 9999, larger than any other entry.
            spells.Add(new SpellDataModel()
            {
                Id = "incendiary_pot_fire",
                DisplayName = (StringId)"Scorched Earth",

                SpellTypeId = "spelltype:area_of_effect",
                ProjectileDisplayId = "aoe_fire",

                SpellTypeArgs = new AreaOfEffectSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Radius = 48f,
                    Height = 16f,
                    TimeBetweenTicks = 0.5f,
                    ProjectileParticleId = "flame_aoe",
                    ApplyAuraId = "aura:general:burning",
                    HasLightsource = true,
                    CanAffectEnvironment = true
                },

                SpellDuration = 10f,

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },

                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Cold, 1}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Cold, 2}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 9999,
                    DamageVfx = DamageVfxType.FireBurn,
                    SkillTypeBonusDamage = "skill:throwing"
                },

                CanHit = ProjectileHitFlags.Everyone,
            }); 


            //* thrown object spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "throw_object_catapulted",
                SpellTypeId = "spelltype:explosion",

                CastSoundEffect = "event:/hits/explosive/boulder_crash",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "shockwave_small"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Siege, 1},},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Siege, 1},},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Siege,
                    CanCrit = true,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });
            //* thrown object spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "throw_object_catapulted_satyr",
                SpellTypeId = "spelltype:explosion",

                CastSoundEffect = "event:/hits/explosive/boulder_crash",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "shockwave_small"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Siege, 1},},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Siege, 1},},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Throwing,
                    CanCrit = true,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                },


                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });

            //* spike bush spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "spike_bush:desert",
                SpellTypeId = "spelltype:instant_single_target",

                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext() { AuraId = "aura:general:poisoned" }
                },

                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Poison, 3}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Poison, 4}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.AcidBurn,
                    BaseKnockback = 0,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    SkipEntityStats = true,
                },

                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            // Has the same shape as spike_bush:desert above, but with a lower roll, 1 to 2 Poison
            // instead of 3 to 4, and the faint_poisoned aura in place of poisoned. Neither spike
            // bush entry sets SpellDuration or ProjectileBaseArgs. Both limit MaxTargets to 1,
            // turn knockback off with a BaseKnockback of 0, and skip entity stats. They pair
            // AcidBurn with the Small vfx modifier, a combination that appears only on this
            // method's three instant single-target entries.
            spells.Add(new SpellDataModel()
            {
                Id = "spike_bush:forest",
                SpellTypeId = "spelltype:instant_single_target",

                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext() { AuraId = "aura:general:faint_poisoned" }
                },

                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Poison, 1}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Poison, 2}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.AcidBurn,
                    BaseKnockback = 0,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    SkipEntityStats = true,
                },


                CanHit = ProjectileHitFlags.NoSharedFaction,
            });



            // Equal to spike_bush:desert in every field except Id and the added DisplayName: same
            // aura, same 3 to 4 Poison, and the same melee, no-crit, single-target settings. The
            // fruit explosion that follows is the only entry here that uses the CastSoundEffects
            // array of two events instead of a single CastSoundEffect. Its three damage types add
            // up to 15 + 15 + 9 = 39 at minimum and 20 + 25 + 12 = 57 at maximum. The explosive
            // projectile adds up to 10 to 20. The sulphur vent's 1 duration at 0.5 per tick gives
            // two tick intervals, and it sets no aura.
            spells.Add(new SpellDataModel()
            {
                Id = "item:poison",
                DisplayName = (StringId)"Poison",
                SpellTypeId = "spelltype:instant_single_target",

                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext() { AuraId = "aura:general:poisoned" }
                },


                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Poison, 3}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Poison, 4}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.AcidBurn,
                    BaseKnockback = 0,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    SkipEntityStats = true,
                },


                CanHit = ProjectileHitFlags.NoSharedFaction,
            });


            //* fruits spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "explosive_fruit_explosion",
                SpellTypeId = "spelltype:explosion",


                CastSoundEffects = new[]
                {
                    "event:/hits/explosive/bombs",
                    "event:/hits/destruction/fruit_smash"
                },

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 48f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "vfx_explosion1"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Fire, 15}, {DamageType.Siege, 15}, {DamageType.Cold, 9}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Fire, 20}, {DamageType.Siege, 25}, {DamageType.Cold, 12}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });


            //* explosive projectile spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "explosive_projectile_explosion",
                SpellTypeId = "spelltype:explosion",

                CastSoundEffect = "event:/hits/explosive/bombs",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "vfx_explosion1"
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Siege, 5}, {DamageType.Cold, 5}},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Siege, 10}, {DamageType.Cold, 10}},
                    DamageMultiplier = 1,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 999, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 60,
                    DamageVfx = DamageVfxType.ExplosionRecoil,
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,

            });


            //* sulphur vents spell
            spells.Add(new SpellDataModel()
            {
                Id = "sulphur_vent:0",
                SpellTypeId = "spelltype:area_of_effect",

                SpellTypeArgs = new AreaOfEffectSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Radius = 36f,
                    Height = 16f,
                    TimeBetweenTicks = 0.5f,
                    ProjectileParticleId = "flame_green_aoe",
                    CanAffectEnvironment = false
                },

                SpellDuration = 1f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    AttackType = AttackType.Magic,
                    CanKnockback = false,
                    DamageMultiplier = 1,
                    BaseMaxDamage = new DamageTypesArray() { { DamageType.Cold, 5 } },
                    BaseMinDamage = new DamageTypesArray() { { DamageType.Cold, 3 } },
                    SkipEntityStats = true,
                    DamageVfx = DamageVfxType.AcidIce,
                    MaxTargets = 99
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            //* lightning staff
            spells.Add(new SpellDataModel()
            {
                Id = "lightning_strike",
                DisplayName = (StringId)"Lightning Strike",

                ProjectileDisplayId = "no_vfx",

                SpellTypeId = "spelltype:explosion",

                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                },

                SpellDuration = 0.15f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray() { { DamageType.Electric, 50 }, },
                    BaseMaxDamage = new DamageTypesArray() { { DamageType.Electric, 75 }, },
                    DamageMultiplier = 1,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 1000,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.FireBurn
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false },
                CanHit = ProjectileHitFlags.NoSharedFaction,

            });
        }

        /// <summary>
        /// Appends thirteen spells, and a null list throws at the first Add. The placement,
        /// progression, boss and raid entries set CanHit to None and give no AttackSpellArgs. Their
        /// id fields, CropId, ConstructionId, RewardId, BossId and RaidId, are left null or empty
        /// in these definitions. In dash_fire_trail:0 the line grows from a StartLength of 0 to an
        /// EndLength of 96 over a GrowthTime of 0.4, which averages 96 / 0.4 = 240 units per
        /// second. Its duration of 5 with a MinimumTimeBetweenHits of 0.6 allows at most 8 hit gaps
        /// of 0.6 (4.8) inside that time.
        /// </summary>
        public static void SetupSpecialSpells(List<SpellDataModel> spells)
        {
            // Only Id, DisplayName, the type id and CanHit are set. PlaceTileSpellArgs is
            // constructed with no fields, and there is no sound, duration or ProjectileBaseArgs.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:place-tile",
                DisplayName = (StringId)"Place tiles",
                SpellTypeId = "spelltype:place_tile",
                SpellTypeArgs = new PlaceTileSpellArgs(),
                CanHit = ProjectileHitFlags.None
            });
            // The only placement entry with a CastSoundEffect. CropId is written out as null,
            // while the progression, boss and raid entries below use string.Empty for their ids.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:place-crop",
                DisplayName = (StringId)"Place seeds",
                SpellTypeId = "spelltype:place_crop",
                CastSoundEffect = "event:/environment/plant_seed",
                SpellTypeArgs = new PlaceCropSpellArgs()
                {
                    CropId = null
                },
                CanHit = ProjectileHitFlags.None,
            });
            // Unlike the tile and crop entries, this one sets no DisplayName, and ConstructionId
            // is explicitly null.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:place-construction",

                SpellTypeId = "spelltype:place_construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs()
                {
                    ConstructionId = null
                },
                CanHit = ProjectileHitFlags.None,
            });
            // RewardId is set to string.Empty rather than null, which is the convention the
            // reset_boss and start_raid entries below also follow for their ids.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:progression_unlock",
                SpellTypeId = "spelltype:progression_unlock_spell",
                SpellTypeArgs = new UnlockProgressionSpellArgs()
                {
                    RewardId = string.Empty
                },
                CanHit = ProjectileHitFlags.None,
            });
            // Its InstantSingleTargetSpellArgs initializer is empty, so unlike bow:secondary_slow
            // and favour:sword_bleed below, no ApplyAura is set. AttackSpellArgs is written out as
            // null and CanHit is None, while those two entries use NoSharedFaction.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:hit_cast_spell_generic",
                SpellTypeId = "spelltype:instant_single_target",
                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {

                },
                AttackSpellArgs = null,
                CanHit = ProjectileHitFlags.None,
            });

            // The cone's AngularWidth is 2π / 2.5, about 6.283 / 2.5 ≈ 2.513 radians, or 360° /
            // 2.5 = 144°, and its Range is 16. The RelativeCastPosition has z = -8, while the
            // other entries in this file use 0 or +1. The duration of 0.05 is the shortest in the
            // file. Damage rolls 1 to 2 Siege with crits allowed, a knockback of 50 and the
            // "skill:throwing" bonus string. IgnoreTerrain is true, as in the coal trap's cone.
            spells.Add(new SpellDataModel()
            {
                Id = "throw_object",

                SpellTypeId = "spelltype:cone_attack",

                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                        {{DamageType.Siege, 1},},
                    BaseMaxDamage = new DamageTypesArray()
                        {{DamageType.Siege, 2},},
                    AttackType = AttackType.Throwing,
                    CanCrit = true,
                    MaxTargets = 99, // nolimit
                    SkillTypeBonusDamage = "skill:throwing",
                    CanKnockback = true,
                    BaseKnockback = 50,
                    DamageMultiplier = 1,
                    DamageVfx = DamageVfxType.SiegeRecoil
                },

                SpellDuration = 0.05f,

                ProjectileBaseArgs = new ProjectileBaseArgs()
                {
                    AttachProjectileToEntity = false,
                    IgnoreTerrain = true
                },

                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, -8),
                    Range = 16f,
                    AngularWidth = MathHelper.TwoPi / 2.5f
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            //* shockwave spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "shockwave",
                SpellTypeId = "spelltype:linear_shockwave",

                ProjectileDisplayId = "",

                SpellTypeArgs = new LinearShockwaveSpellArgs()
                {
                    TimeBetweenTicks = 0.1f
                },

                SpellDuration = 0.1f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    DamageMultiplier = 1,
                    BaseMinDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 6},
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 10},
                    },
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 99, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 300 + 0
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false, IgnoreTerrain = false },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            // Equal to the shockwave entry above in every field except SpellDuration, 0.5 against
            // 0.1. With a TimeBetweenTicks of 0.1 that gives 0.5 / 0.1 = 5 tick intervals against
            // 1. Both roll 6 to 10 Siege with no crit. Both have a BaseKnockback that evaluates to
            // 300, five times the 60 used by the ballista and explosion entries. Both keep
            // IgnoreTerrain false, so edits to damage or knockback need to be made in both
            // entries.
            spells.Add(new SpellDataModel()
            {
                Id = "linear_shockwave",
                SpellTypeId = "spelltype:linear_shockwave",

                ProjectileDisplayId = "",

                SpellTypeArgs = new LinearShockwaveSpellArgs()
                {
                    TimeBetweenTicks = 0.1f
                },

                SpellDuration = 0.5f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    DamageMultiplier = 1,
                    BaseMinDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 6},
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 10},
                    },
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 99, // nolimit
                    CanKnockback = true,
                    BaseKnockback = 300 + 0
                },

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false, IgnoreTerrain = false },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            //* dash spells (BY VALUE GENERATION)
            spells.Add(new SpellDataModel()
            {
                Id = "dash_fire_trail:0",

                SpellTypeId = "spelltype:line_attack",

                ProjectileBaseArgs = new ProjectileBaseArgs() { AttachProjectileToEntity = false, IgnoreTerrain = false, MinimumTimeBetweenHits = 0.6f },
                SpellTypeArgs = new LineAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 0),
                    Width = 1f,
                    UseEmitter = true,
                    ParticleEmitterId = "earthquake_tiny",
                    GrowOverTime = true,
                    GrowthTime = 0.4f,
                    StartLength = 0f,
                    EndLength = 96f,
                    DamageSourceType = DamageSourceType.DamagingArea
                },

                SpellDuration = 5f,
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 7}
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        {DamageType.Siege, 9}
                    },
                    DamageMultiplier = 1,
                    AttackType = AttackType.Melee,
                    CanCrit = false,
                    MaxTargets = 99, // nolimit
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.SiegeRecoil
                },

                CanHit = ProjectileHitFlags.NoSharedFaction,
            }); 

            // The only instant single-target entry in the file that sets SpellDuration, here 3. It
            // carries no AttackSpellArgs, so unlike the spike bushes and item:poison it defines no
            // damage roll and only names the bow_slow aura to apply.
            spells.Add(new SpellDataModel()
            {
                Id = "bow:secondary_slow",
                DisplayName = (StringId)"Slow",
                SpellTypeId = "spelltype:instant_single_target",
                SpellDuration = 3f,
                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext() { AuraId = "aura:general:bow_slow" }
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            // Like bow:secondary_slow, it has no AttackSpellArgs and names only an aura, here
            // deep_wounds. Unlike that entry, it leaves SpellDuration unset.
            spells.Add(new SpellDataModel()
            {
                Id = "favour:sword_bleed",
                DisplayName = (StringId)"Bleed",
                SpellTypeId = "spelltype:instant_single_target",
                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext() { AuraId = "aura:general:deep_wounds" }
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });

            // BossId is string.Empty in this definition, and CanHit is None, as in the other
            // non-combat entries.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:reset_boss",
                SpellTypeId = "spelltype:reset_boss",
                SpellTypeArgs = new ResetBossSpellArgs()
                {
                    BossId = string.Empty
                },
                CanHit = ProjectileHitFlags.None,
            });

            // The last entry appended. RaidId is string.Empty and CanHit is None. There are no
            // AttackSpellArgs, duration or sound, and nothing is added after it.
            spells.Add(new SpellDataModel()
            {
                Id = "spell:start_raid",
                SpellTypeId = "spelltype:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs()
                {
                    RaidId = string.Empty
                },
                CanHit = ProjectileHitFlags.None,
            });
        }
    }
}
