/*
 * Fills a caller-supplied list with spell definitions for several boss encounters, grouped by
 * region: MinervaSowl, Cyclops, Talos, PhoenixBoss, Pyzifax, Satyrboss and Desert Cult. Each
 * definition is a SpellDataModel built with an object initializer. Each one pairs a SpellTypeId
 * with the SpellTypeArgs class of the same kind, and adds damage and knockback in AttackSpellArgs,
 * projectile settings in ProjectileBaseArgs, and a CanHit filter. Most sizes are written as
 * multiples of SharedConstants.TILE_SIZE or Meters, so changing those constants rescales them, but
 * the sizes written with a literal 16 or 32 do not change. The list passed in is the only state
 * the method touches, and it only appends to it.
 */
using Calratec.Combat;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Spells;

namespace Shared.Data.Spells;

public partial class SharedDataSetup {
    /// <summary>
    /// Appends every entry with List.Add in source order. It never clears the list and never checks
    /// whether an Id is already present, so calling it twice on the same list stores each
    /// definition twice. Ids written as $"name:{0}" are interpolated strings whose hole holds the
    /// constant 0, so the stored Id is "name:0". The $ on ids that have no hole changes nothing.
    /// Each SpellTypeId must stay paired with its matching args class, for example Explosion with
    /// ExplosionSpellArgs. Changing one without the other gives a definition whose type and
    /// arguments disagree.
    /// </summary>
    public static void SetupBossSpells(List<SpellDataModel> spells) {
        #region MinervaSowl
        // Peck is a single explosion centred on the cast point, since RelativeCastPosition is
        // zero, with a radius of 1.5 × TILE_SIZE. The damage range per type runs from
        // BaseMinDamage to BaseMaxDamage: lightning 4–5 and fire 7–9. MaxTargets of 999 places no
        // practical cap on victims inside the radius. Knockback is 60, and DamageVfx is Fire.
        spells.Add(new SpellDataModel() {
            Id = "minervasowl_peck",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",            
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 1.5f,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 4, fireDmg: 7),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 5, fireDmg: 9),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 60f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The second-phase peck switches from Explosion to LinearShockwave. With TimeBetweenTicks
        // of 0.1 over a SpellDuration of 0.5 there are five tick intervals (0.5 / 0.1). Knockback
        // rises from 60 to 300, and IgnoreTerrain is set, which the phase-one peck leaves unset.
        // Damage rises to lightning 6 and fire 8–10. No SpacVfx is given, since
        // LinearShockwaveSpellArgs sets only its tick interval.
        spells.Add(new SpellDataModel() {
            Id = "minervasowl_peck_phase2",
            SpellTypeId = SpellTypes.LinearShockwave,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new LinearShockwaveSpellArgs() {
                TimeBetweenTicks = .1f
            },
            SpellDuration = .5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 6, fireDmg: 8),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 6, fireDmg: 10),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 300f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
                IgnoreTerrain = true,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Rush is a cone 1.5 tiles long whose cast point is offset by minus one tile on Z.
        // AngularWidth is in radians, as the full-circle 2π on the Pyzifax bladestorm and the
        // 16-degree note on the Talos vent show, so a width of 2 is about 114.6 degrees. The cone
        // lasts 1.5 and is attached to the caster entity. This entry sets no DamageVfx and no
        // CastSoundEffect.
        spells.Add(new SpellDataModel {
            Id = "minervasowl_rush",
            SpellTypeId = SpellTypes.ConeAttack,
            SpellTypeArgs = new ConeAttackSpellArgs {
                RelativeCastPosition = new Vector3(0, 0, -SharedConstants.TILE_SIZE),
                Range = SharedConstants.TILE_SIZE * 1.5f,
                AngularWidth = 2f,
            },
            SpellDuration = 1.5f,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 6, fireDmg: 6),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 6, fireDmg: 7),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 200f,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = true,
                IgnoreTerrain = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Wingflap is a long, narrow cone: 5 tiles of range and 0.6 radians (about 34.4 degrees)
        // of width, with DistanceOffset set to −6.5 tiles. Its cast point is raised one tile on Z,
        // the opposite sign to the rush. It is one of two Magic-typed MinervaSowl attacks, the
        // other being the lightning. Its knockback of 450 is the largest in the MinervaSowl group,
        // while its damage stays low at 3–4 per type.
        spells.Add(new SpellDataModel {
            Id = "minervasowl_wingflap",
            SpellTypeId = SpellTypes.ConeAttack,
            SpellTypeArgs = new ConeAttackSpellArgs {
                RelativeCastPosition = new Vector3(0, 0, SharedConstants.TILE_SIZE),
                Range = SharedConstants.TILE_SIZE * 5,
                AngularWidth = .6f,
                DistanceOffset = -SharedConstants.TILE_SIZE * 6.5f
            },
            SpellDuration = 0.15f,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 3, fireDmg: 3),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 4, fireDmg: 4),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 450f,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = true,
                IgnoreTerrain = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Slam repeats the peck layout, with the same sound and "vfx_explosion1". The differences
        // are a radius of 2 tiles instead of 1.5, damage of lightning 8–10 and fire 10–12,
        // knockback of 200, and a Lightning DamageVfx in place of Fire.
        spells.Add(new SpellDataModel() {
            Id = "minervasowl_slam",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 2,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 8, fireDmg: 10),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 10, fireDmg: 12),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 200f,
                DamageVfx = DamageVfxType.Lightning,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Lightning uses DisplayId.NoVfx and sets neither a CastSoundEffect nor a SpacVfx.
        // MaxTargets of 1 limits it to a single victim inside its one-tile radius. CanKnockback is
        // false and BaseKnockback is not set. Damage is cold 13–16 plus a fixed lightning 3, since
        // min and max are equal for lightning, and DamageVfx is Lightning.
        spells.Add(new SpellDataModel() {
            Id = "minervasowl_lightning",
            ProjectileDisplayId = DisplayId.NoVfx,
            SpellTypeId = SpellTypes.Explosion,
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE,
                RelativeCastPosition = Vector3.Zero,
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 3, coldDmg: 13),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 3, coldDmg: 16),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = false,
                DamageVfx = DamageVfxType.Lightning,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        #endregion

        #region Cyclops     
        // Twelve angles, spaced 30 degrees apart from 0 to 330, fire a full ring, since 360 / 30 =
        // 12. Adding or removing one angle breaks the even spacing unless the others are respaced.
        // Velocity is 12.5 × 8 = 100. The duration of 10 is the longest among the cyclops
        // projectiles, and IgnoreTerrain is set. The collision radius comes from
        // TubeProjectileRadius rather than SmallProjectileRadius, and a "small_fireball_flame"
        // particle trail is switched on.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_multi_projectile_attack:{0}",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 22),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 25),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = 10.0f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = true,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                ProjectileVelocity = 12.5f * 8,
                AnglesDeg = [
                    0f, 30f, 60f, 90f, 120f, 150f, 180f, 210f, 240f, 270f, 300f, 330f,
                ],
                ProjectileCollisionCircleRadius = TubeProjectileRadius,
                ParticleTrailEmitterId = "small_fireball_flame",
                UseParticleTrail = true
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The ":0" eye attack is a single yellow projectile at 12.8 × 8 = 102.4, with a duration
        // of 0.15 × 18 = 2.7. Damage mixes physical 8–10 with cold 6–8. Unlike the ring,
        // IgnoreTerrain is false. The arrow entry below uses the same damage, speed, duration and
        // display, but its knockback settings are CanKnockback false and 60 instead of true and
        // 15.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_eye_attack:{0}",
            SpellTypeId = SpellTypes.SingleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new SingleProjectileSpellArgs {
                ProjectileVelocity = 12.8f * 8,
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The arrow fires seven projectiles listed in OffsetsAnglesDeg, each entry a pair of
        // numbers. The list is mirrored about the centre entry (0, 0), so entry k and entry 6 − k
        // negate both parts. For example, 60 / 5.85 ≈ 10.26 pairs with −1.125 × 5 = −5.625, 60 /
        // 8.82 ≈ 6.80 pairs with −3.75, and 60 / 17.65 ≈ 3.40 pairs with −1.875.
        // DirectionsAreRelativeToCasterDirection is set, as on the Satyrboss patterns.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_eye_attack_arrow:{0}",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = false,
                BaseKnockback = 60f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                ProjectileVelocity = 12.8f * 8,
                OffsetsAnglesDeg = [
                    (-(60f / 5.85f), -1.125f * 5),
                    (-(60f / 8.82f), -.75f  * 5),
                    (-(60f / 17.65f), -.375f * 5),
                    (0, 0),
                    ((60f / 17.65f), .375f * 5),
                    ((60f / 8.82f), .75f  * 5),
                    ((60f / 5.85f), 1.125f * 5),
                ],
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });

        // The ":1" tier is the red counterpart of ":0". It has the red display id, a
        // "cyclops_projectile_trail_red" particle trail, a faster speed of 14 × 8 = 112, and lower
        // damage: physical 7 and cold 4–6. Here CanKnockback is false while the red arrow sets it
        // true, which is the reverse of the yellow pair.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_eye_attack:{1}",
            SpellTypeId = SpellTypes.SingleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_red_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 7, coldDmg: 4),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 7, coldDmg: 6),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = false,
                BaseKnockback = 60f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new SingleProjectileSpellArgs {
                ProjectileVelocity = 14f * 8,
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
                ParticleTrailEmitterId = "cyclops_projectile_trail_red",
                UseParticleTrail = true
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The red arrow uses exactly the same seven mirrored offset pairs as the yellow arrow,
        // written out a second time. Any change to the pattern has to be made in both lists to
        // keep the two tiers alike. Its speed stays at 102.4 rather than the 112 of the single red
        // projectile, and it sets no particle trail.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_eye_attack_arrow:{1}",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_red_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 7, coldDmg: 4),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 7, coldDmg: 6),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 60f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                ProjectileVelocity = 12.8f * 8,
                OffsetsAnglesDeg = [
                    (-(60f / 5.85f), -1.125f * 5),
                    (-(60f / 8.82f), -.75f  * 5),
                    (-(60f / 17.65f), -.375f * 5),
                    (0, 0),
                    ((60f / 17.65f), .375f * 5),
                    ((60f / 8.82f), .75f  * 5),
                    ((60f / 5.85f), 1.125f * 5),
                ],
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });

        // Slam is an area of effect with SpellDuration 0 and TimeBetweenTicks 0. It reaches 1.875
        // tiles with a Height of 64 and starts one tile down on Z. Physical 68–73 is the largest
        // base damage range in this file. It uses ExplosiveKnockback with a knockback of 350, and
        // CanAffectEnvironment is false. The display comes from ProjectileSpacVfxId "cyclops_slam"
        // rather than SpellTypeArgs.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_slam_attack:{0}",
            ProjectileSpacVfxId = "cyclops_slam",
            SpellTypeId = SpellTypes.AreaOfEffect,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 68),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 73),
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 350f,
                DamageMultiplier = 1f,
            },
            SpellDuration = 0,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
                IgnoreTerrain = true,
            },
            SpellTypeArgs = new AreaOfEffectSpellArgs {
                Radius = SharedConstants.TILE_SIZE * 1.875f,
                CanAffectEnvironment = false,
                ExplosiveKnockback = true,
                TimeBetweenTicks = 0f,
                Height = 64,
                RelativeCastPosition = new Vector3(0, 0, -SharedConstants.TILE_SIZE)
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The flip slam is a copy of the slam above, and only the Id and ProjectileSpacVfxId
        // ("cyclops_slam_flip") differ, since 0.0f and 0f are the same value. A change to damage,
        // radius or knockback in one has to be repeated in the other to keep the two matched.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_slam_attack_flip:{0}",
            ProjectileSpacVfxId = "cyclops_slam_flip",
            SpellTypeId = SpellTypes.AreaOfEffect,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 68),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 73),
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 350f,
                DamageMultiplier = 1f,
            },
            SpellDuration = 0,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
                IgnoreTerrain = true,
            },
            SpellTypeArgs = new AreaOfEffectSpellArgs {
                Radius = SharedConstants.TILE_SIZE * 1.875f,
                CanAffectEnvironment = false,
                ExplosiveKnockback = true,
                TimeBetweenTicks = 0.0f,
                Height = 64,
                RelativeCastPosition = new Vector3(0, 0, -SharedConstants.TILE_SIZE)
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // Eye roll is an InstantSingleTarget spell with ProjectileSpacVfxId null, no aura to apply
        // (ApplyAura is null) and a short duration of 0.1. It still sets MaxTargets to 99 and
        // IgnoreTerrain, and hits for physical 19–23 with a knockback of 128. Unlike the other
        // cyclops entries, its Id has no ":0" suffix.
        spells.Add(new SpellDataModel {
            Id = $"cyclops_eye_roll",
            ProjectileSpacVfxId = null,
            SpellTypeId = SpellTypes.InstantSingleTarget,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 19),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 23),
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 128f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .1f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = true,
            },
            SpellTypeArgs = new InstantSingleTargetSpellArgs() {
                ApplyAura = null,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });

        // The falling rock explosion is placed in the Cyclops region. Its ExplosionSpellArgs carry
        // a VisualExplosionData whose Radius equals the damage radius of half a tile, so both
        // values have to change together for the visuals to keep matching the hit area. The visual
        // data sets MakeSound false while the spell itself names a CastSoundEffect. Screenshake is
        // off, the crack lasts CrackLifeLength 5, and Strength is 24. AttackType is Undefined.
        spells.Add(new SpellDataModel {
            Id = $"falling_rock_projectile_explosion:{0}",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE / 2,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
                VisualExplosionData = new VisualExplosionData() {
                    UseLightSource = true,
                    ParticleAmount = 2,
                    LightColor = Vector3.One,
                    SpawnDirtParticles = true,
                    Speed = 1,
                    LeaveCrack = true,
                    CrackLifeLength = 5,
                    SpawnSparkParticles = true,
                    SmokeInShockwave = true,
                    MakeSound = false,
                    DrawExplosionSprites = true,
                    UseDirection = false,
                    Screenshake = false,
                    Radius = SharedConstants.TILE_SIZE / 2,
                    Strength = 24,
                },
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 12),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 16),
                DamageMultiplier = 1f,
                AttackType = AttackType.Undefined,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 60f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        #endregion

        #region Talos
        // Vent is a cone reaching Meters(7), and it sets no RelativeCastPosition.
        // MinimumTimeBetweenHits of 0.25 over a duration of 1 gives each target about four hit
        // windows (1 / 0.25). SkipEntityStats is true, MaxTargets is 9999 and knockback is one
        // tile. The first DamageTypesArray argument (4 and 5) is passed by position next to named
        // cold damage (4 and 6), so its damage type is set by the constructor's first parameter.
        spells.Add(new SpellDataModel() {
            Id = "talos:vent",
            SpellTypeId = SpellTypes.ConeAttack,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(4, coldDmg: 4),
                BaseMaxDamage = new DamageTypesArray(5, coldDmg: 6),
                DamageMultiplier = 1,
                AttackType = AttackType.Undefined,
                CanCrit = false,
                MaxTargets = 9999,
                CanKnockback = true,
                BaseKnockback = SharedConstants.TILE_SIZE,
                DamageVfx = null,
                DamageVfxModifier = DamageVfxModifier.Normal,
                SkipEntityStats = true,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
                IgnoreTerrain = true,
                MinimumTimeBetweenHits = .25f
            },
            SpellDuration = 1f,
            SpellTypeArgs = new ConeAttackSpellArgs() {
                Range = SharedConstants.Meters(7),
                AngularWidth = .28f // little over 16 degrees
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Chain cannon fires one non-homing projectile with a velocity of 7 tiles and a duration
        // of 2.5, whose product is 17.5 tiles. The cast point is raised 1 on Z, and the collision
        // shape has length 12 and circle radius 3. Damage combines physical 6–8, cold 16–20 and
        // fire 8–10, with a Cold DamageVfx. SkipEntityStats is true as on the vent, and knockback
        // is Meters(1).
        spells.Add(new SpellDataModel() {
            Id = $"talos:chain_cannon",
            SpellTypeId = SpellTypes.SingleProjectileAttack,
            ProjectileDisplayId = $"talos_chain_cannon_projectile",
            SpellTypeArgs = new SingleProjectileSpellArgs {
                RelativeCastPosition = new (0, 0, 1),
                ProjectileVelocity = SharedConstants.TILE_SIZE * 7,
                ProjectileCollisionLength = 12, ProjectileCollisionCircleRadius = 3, 
                IsHoming = false
            },
            SpellDuration = 2.5f,
            AttackSpellArgs = new AttackSpellArgs() {
                SkipEntityStats = true,
                BaseMinDamage = new DamageTypesArray(physicalDmg: 6, coldDmg: 16, fireDmg: 8),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 20, fireDmg: 10),
                DamageMultiplier = 1,
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = SharedConstants.Meters(1),
                DamageVfx = DamageVfxType.Cold,
                DamageVfxModifier = DamageVfxModifier.Normal
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        #endregion

        #region PhoenixBoss
        // The phoenix peck copies the MinervaSowl peck's shape: an explosion of radius 1.5 tiles
        // with the same sound and SpacVfx. Damage is higher at lightning 14–15 and fire 17–19, and
        // knockback is written as 0.75 tile rather than as a fixed number.
        spells.Add(new SpellDataModel() {
            Id = "phoenixboss_peck",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 1.5f,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 14, fireDmg: 17),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 15, fireDmg: 19),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = SharedConstants.TILE_SIZE * 0.75f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The phase-two peck is the phase-one peck plus a cold component of 8–10. Radius,
        // knockback, sound and visuals are unchanged. Unlike MinervaSowl, the phoenix keeps the
        // Explosion type for its second-phase peck instead of switching to LinearShockwave.
        spells.Add(new SpellDataModel() {
            Id = "phoenixboss_peck_phase2",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 1.5f,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 14, coldDmg: 8, fireDmg: 17),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 15, coldDmg: 10, fireDmg: 19),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = SharedConstants.TILE_SIZE * 0.75f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The phoenix rush has the same shape as the MinervaSowl rush: a 1.5-tile cone, 2 radians
        // wide, cast point −1 tile on Z, duration 1.5, attached to the caster, knockback 200. Only
        // the damage is raised, to lightning 8–10 and fire 10–12.
        spells.Add(new SpellDataModel {
            Id = "phoenixboss_rush",
            SpellTypeId = SpellTypes.ConeAttack,
            SpellTypeArgs = new ConeAttackSpellArgs {
                RelativeCastPosition = new Vector3(0, 0, -SharedConstants.TILE_SIZE),
                Range = SharedConstants.TILE_SIZE * 1.5f,
                AngularWidth = 2f,
            },
            SpellDuration = 1.5f,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 8, fireDmg: 10),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 10, fireDmg: 12),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 200f,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = true,
                IgnoreTerrain = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Slam widens the explosion to 2.5 tiles and sets knockback to two tiles. Damage is
        // lightning 18–20 and fire 20–22, with a Lightning DamageVfx, following the MinervaSowl
        // slam pattern at a larger scale.
        spells.Add(new SpellDataModel() {
            Id = "phoenixboss_slam",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 2.5f,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 18, fireDmg: 20),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 20, fireDmg: 22),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = SharedConstants.TILE_SIZE * 2,
                DamageVfx = DamageVfxType.Lightning,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The phase-two slam is a lasting area rather than a burst: an AoE of radius 1.5 tiles and
        // Height 16, raised one tile on Z. It ticks every 0.5 over a duration of 10, which gives
        // 20 intervals. It applies AuraIds.General.Burning, has a light source and can affect the
        // environment. With the boss fireball it is one of two phoenix entries where CanCrit is
        // true, and it alone uses CanHit Everyone. It sets CastSoundEffects (a list) rather than
        // CastSoundEffect, and it has no knockback fields.
        spells.Add(new SpellDataModel() {
            Id = "phoenixboss_slam_phase2",
            SpellTypeId = SpellTypes.AreaOfEffect,
            CastSoundEffects = [AudioIds.Creature.Phoenix.BossSlamSwoop],
            ProjectileDisplayId = DisplayId.AreaOfEffectFire,
            SpellTypeArgs = new AreaOfEffectSpellArgs() {
                RelativeCastPosition = new Vector3(0, 0, SharedConstants.TILE_SIZE),
                Radius = SharedConstants.TILE_SIZE * 1.5f,
                Height = 16,
                TimeBetweenTicks = 0.5f,
                ProjectileParticleId = "flame_aoe_massive",
                ApplyAuraId = AuraIds.General.Burning,
                HasLightsource = true,
                CanAffectEnvironment = true,
            },
            SpellDuration = 10f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false
            },
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(fireDmg: 10),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 15),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = true,
                MaxTargets = 9999,
                DamageVfx = DamageVfxType.Fire,
            },
            CanHit = ProjectileHitFlags.Everyone
        });
        spells.Add(new SpellDataModel {
            Id = "phoenixboss_swoop_fire_trail:0",
            SpellTypeId = SpellTypes.LineAttack,
            SpellTypeArgs = new LineAttackSpellArgs() {
                RelativeCastPosition = new Vector3(0, 0, 0),
                Width = SharedConstants.TILE_SIZE * 1.5625f,
                UseEmitter = true,
                ParticleEmitterId = "flame_aoe",
                GrowOverTime = true,
                GrowthTime = 1f,
                StartLength = 0f,
                EndLength = SharedConstants.TILE_SIZE * 16,
                DamageSourceType = DamageSourceType.DamagingArea,
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(fireDmg: 35),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 37),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 120f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
                IgnoreTerrain = false,
                MinimumTimeBetweenHits = .6f,
            },
            ChainSpells = [(SpellEvent.OnEntityHit, "burning:0", Target.Target)],
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The gas breath speed is MathF.Floor(Meters(5)), which rounds down to a whole number. For
        // example, 80.4 would become 80, and 80.0 would stay 80. The collision circle radius is 8
        // × 2 = 16 with a length of 12. Damage is cold 10–12 with knockback Meters(0.625).
        // MaxTargets is 99, and MinimumTimeBetweenHits is 0.6 over a duration of 1.
        spells.Add(new SpellDataModel {
            Id = $"phoenixboss_gasbreath_projectile",
            SpellTypeId = SpellTypes.SingleProjectileAttack,
            SpellTypeArgs = new SingleProjectileSpellArgs {
                ProjectileVelocity = MathF.Floor(SharedConstants.Meters(5)),
                ProjectileCollisionLength = 12, ProjectileCollisionCircleRadius = 8*2, IsHoming = false
            },
            SpellDuration = 1f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(coldDmg: 10),
                BaseMaxDamage = new DamageTypesArray(coldDmg: 12),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = SharedConstants.Meters(0.625f),
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
                IgnoreTerrain = false,
                MinimumTimeBetweenHits = .6f,
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Apart from the Id, fire breath is field for field the same as the swoop fire trail
        // above, including the burning:0 chain. The two have to be edited together if they are to
        // stay equal.
        spells.Add(new SpellDataModel {
            Id = "phoenixboss_firebreath",
            SpellTypeId = SpellTypes.LineAttack,
            SpellTypeArgs = new LineAttackSpellArgs() {
                RelativeCastPosition = new Vector3(0, 0, 0),
                Width = SharedConstants.TILE_SIZE * 1.5625f,
                UseEmitter = true,
                ParticleEmitterId = "flame_aoe",
                GrowOverTime = true,
                GrowthTime = 1f,
                StartLength = 0f,
                EndLength = SharedConstants.TILE_SIZE * 16,
                DamageSourceType = DamageSourceType.DamagingArea,
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(fireDmg: 35),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 37),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 120f,
                DamageVfx = DamageVfxType.Fire,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false,
                IgnoreTerrain = false,
                MinimumTimeBetweenHits = .6f,
            },
            ChainSpells = [(SpellEvent.OnEntityHit, "burning:0", Target.Target)],
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The boss fireball explosion is the only entry here with a DisplayName. It plays two
        // AudioIds sounds, the explosive bomb and the massive fireball cast, through
        // CastSoundEffects. Radius is one tile, damage is fire 10–15 with crits allowed, and
        // knockback is 100. CanHit is EnemiesAndCaster, which differs from the other phoenix
        // entries. Its Id carries an "item:" prefix even though it is added here with the boss
        // spells.
        spells.Add(new SpellDataModel {
            Id = $"item:fireball_explode:boss",
            DisplayName = "Flaming Boulder Explosion",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffects = [AudioIds.Spell.ExplosiveBomb, AudioIds.Spell.CastFireballMassive],
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 1,
                RelativeCastPosition = Vector3.Zero
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(fireDmg: 10),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 15),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = true,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 100,
                DamageVfx = DamageVfxType.Lightning
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.EnemiesAndCaster
        });        
        // Meteor strike takes its Id from the constant
        // non_player_spell_ids.phoenixboss_meteorstrike rather than a string literal, so the Id
        // can be referred to through that constant. It is an explosion of 3 tiles dealing reflect
        // 20–22 plus cold 22–24, with knockback 200 and a Lightning DamageVfx.
        spells.Add(new SpellDataModel() {
            Id = non_player_spell_ids.phoenixboss_meteorstrike,
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/bombs",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * 3.0f,
                RelativeCastPosition = Vector3.Zero,
                SpacVfx = "vfx_explosion1",
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(reflectDmg: 20, coldDmg: 22),
                BaseMaxDamage = new DamageTypesArray(reflectDmg: 22, coldDmg: 24),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 200f,
                DamageVfx = DamageVfxType.Lightning,
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = false
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // Eggsplosion also takes its Id from non_player_spell_ids. It is an AoE of three tiles,
        // raised a tile on Z, with ExplosiveKnockback. Its duration of 0.15 is shorter than its
        // TimeBetweenTicks of 1. It is attached to the caster entity and chains burning:0 onto
        // each entity hit. Damage is cold 8–10 and reflect 8–10.
        spells.Add(new SpellDataModel {
            Id = non_player_spell_ids.phoenixboss_eggsplosion,
            SpellTypeId = SpellTypes.AreaOfEffect,
            SpellTypeArgs = new AreaOfEffectSpellArgs() {
                RelativeCastPosition = new Vector3(0, 0, SharedConstants.TILE_SIZE),
                Radius = SharedConstants.TILE_SIZE * 3,
                ExplosiveKnockback = true,
                TimeBetweenTicks = 1f,
            },
            SpellDuration = .15f,
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(coldDmg: 8, reflectDmg: 8),
                BaseMaxDamage = new DamageTypesArray(coldDmg: 10, reflectDmg: 10),
                DamageMultiplier = 1f,
                AttackType = AttackType.Magic,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 150f
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = true
            },
            ChainSpells = [(SpellEvent.OnEntityHit, "burning:0", Target.Target)],
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        #endregion

        #region Pyzifax
        // The Pyzifax melee attack is a cone of 2.5 tiles and 0.8 radians (about 45.8 degrees),
        // with its cast point 1 up on Z. It is attached to the caster and ignores terrain. Damage
        // is fire 24–27, written as floats, and knockback is 100. CanHit is NoSharedFaction, as in
        // most Pyzifax entries.
        spells.Add(new SpellDataModel() {
            Id = $"pyzifax_melee:{0}",
            SpellTypeId = SpellTypes.ConeAttack,
            SpellTypeArgs = new ConeAttackSpellArgs {
                RelativeCastPosition = new Vector3(0, 0, 1),
                Range = SharedConstants.TILE_SIZE * 2.5f,
                AngularWidth = .8f,
            },
            SpellDuration = 0.15f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(fireDmg: 24f),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 27f),
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 99,
                CanKnockback = true,
                BaseKnockback = 100f,
                DamageMultiplier = 1f
            },
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = true,
                IgnoreTerrain = true
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // Bladestorm uses an AngularWidth of 2π, which is a full circle, so its cone covers every
        // direction within 3 tiles. (float)Math.PI casts the double before the multiply, so the
        // result is a float. Over a duration of 6 with MinimumTimeBetweenHits of 0.25, each target
        // gets up to about 24 hit windows. CanCrit is not set, so it keeps the AttackSpellArgs
        // default. BaseMaxDamage is written before BaseMinDamage, which has no effect on the
        // result in an initializer.
        spells.Add(new SpellDataModel() {
            Id = $"pyzifax_bladestorm:{0}",
            SpellTypeId = SpellTypes.ConeAttack,
            SpellTypeArgs = new ConeAttackSpellArgs {
                AngularWidth = (float) Math.PI * 2f,
                Range = SharedConstants.TILE_SIZE * 3,
                RelativeCastPosition = Vector3.Zero
            },
            AttackSpellArgs = new AttackSpellArgs() {
                AttackType = AttackType.Melee,
                DamageMultiplier = 1,
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 18),
                BaseMinDamage = new DamageTypesArray(lightningDmg: 15),
                SkipEntityStats = false,
                DamageVfx = DamageVfxType.Lightning,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 120f
            },
            SpellDuration = 6,
            ProjectileBaseArgs = new ProjectileBaseArgs() {
                AttachProjectileToEntity = true,
                MinimumTimeBetweenHits = .25f
            },
            CanHit = ProjectileHitFlags.EveryoneElse
        });
        // The boulder explosion has a half-tile radius, plays "boulder_crash" and lasts 5. It
        // deals lightning 24–27 with a Physical DamageVfx and knockback 100, and it skips the
        // faction-sharing targets through NoSharedFaction.
        spells.Add(new SpellDataModel {
            Id = $"pyzifax_boulder_explosion:{0}",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = "event:/hits/explosive/boulder_crash",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = SharedConstants.TILE_SIZE * .5f,
                RelativeCastPosition = Vector3.Zero
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(lightningDmg: 24),
                BaseMaxDamage = new DamageTypesArray(lightningDmg: 27),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 100,
                DamageVfx = DamageVfxType.Physical
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // Spawn brittle stone is a SummonCreature spell for EntityIds.BrittleStone with
        // IsDynamicSpawn set. It sets no AttackSpellArgs and no ProjectileBaseArgs, only a
        // duration of 3 and CanHit Caster, so it carries no damage data of its own.
        spells.Add(new SpellDataModel {
            Id = $"spawn_brittle_stone:{0}",
            SpellTypeId = SpellTypes.SummonCreature,
            SpellTypeArgs = new SummonCreatureSpellArgs() {
                SpawnBaseId = EntityIds.BrittleStone,
                IsDynamicSpawn = true
            },
            SpellDuration = 3f,
            CanHit = ProjectileHitFlags.Caster
        });
        // The radius 32 / 2 is integer division and gives exactly 16. The VisualExplosionData
        // switches off the light source, the sparks (with an amount of 0), the crack, the
        // explosion sprites and the sound. Min and max damage are equal (physical 2, fire 1), so
        // the range is fixed. Knockback is 50. The type is written as
        // Calratec.Combat.VisualExplosionData even though that namespace is already imported.
        spells.Add(new SpellDataModel {
            Id = $"pyzifax_jump_attack_jump:{0}",
            SpellTypeId = SpellTypes.Explosion,
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = 32 / 2,
                RelativeCastPosition = Vector3.Zero,
                VisualExplosionData = new Calratec.Combat.VisualExplosionData() {
                    UseLightSource = false,
                    SpawnSparkParticles = false,
                    SparkParticleAmount = 0,
                    LeaveCrack = false,
                    DrawExplosionSprites = false,
                    MakeSound = false
                }
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 2, fireDmg: 1),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 2, fireDmg: 1),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 50,
                DamageVfx = DamageVfxType.Physical
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The landing explosion radius is 16 × 2.62 = 41.92, which is twice 16 × 1.31 = 20.96.
        // Damage is fire 24–27 with a Fire DamageVfx and knockback 120. It plays the same
        // "boulder_crash" sound as the boulder explosion.
        spells.Add(new SpellDataModel {
            Id = $"pyzifax_jump_attack_land:{0}",
            SpellTypeId = SpellTypes.Explosion,
            CastSoundEffect = $"event:/hits/explosive/boulder_crash",
            SpellTypeArgs = new ExplosionSpellArgs() {
                Radius = 16 * 2.62f, // dmg radius is 1.31 in code
                RelativeCastPosition = Vector3.Zero
            },
            SpellDuration = 5f,
            AttackSpellArgs = new AttackSpellArgs() {
                BaseMinDamage = new DamageTypesArray(fireDmg: 24),
                BaseMaxDamage = new DamageTypesArray(fireDmg: 27),
                DamageMultiplier = 1f,
                AttackType = AttackType.Melee,
                CanCrit = false,
                MaxTargets = 999,
                CanKnockback = true,
                BaseKnockback = 120,
                DamageVfx = DamageVfxType.Fire
            },
            ProjectileBaseArgs = new ProjectileBaseArgs {
                AttachProjectileToEntity = false,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        #endregion

        #region Satyrboss
        // Sixteen projectiles start at RelativePositionOffsets spread sideways along X with Y at
        // 0, mirrored in sign. The innermost pair is at ±6 units, and the rest are at ±1, 1.5,
        // 2.5, 2.85, 3.85, 4.1 and 5.185 tiles. Speed is 12.8 × 4 = 51.2, half the cyclops 102.4,
        // while the duration of 0.15 × 18 × 2 = 5.4 is twice 2.7. As a result, velocity × duration
        // stays 276.48 in both cases. It reuses the yellow cyclops display.
        spells.Add(new SpellDataModel {
            Id = $"satyrboss_eye_attack:down",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f * 2f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileVelocity = 12.8f * 4,
                RelativePositionOffsets = [
                    new(6, 0), new(-6, 0),
                    new(1f * SharedConstants.TILE_SIZE, 0), new(1.5f * SharedConstants.TILE_SIZE, 0),
                    new(-1f * SharedConstants.TILE_SIZE, 0), new(-1.5f * SharedConstants.TILE_SIZE, 0),
                    new(2.5f * SharedConstants.TILE_SIZE, 0), new(2.85f * SharedConstants.TILE_SIZE, 0),
                    new(-2.5f * SharedConstants.TILE_SIZE, 0), new(-2.85f * SharedConstants.TILE_SIZE, 0),
                    new(3.85f * SharedConstants.TILE_SIZE, 0), new(4.1f * SharedConstants.TILE_SIZE, 0),
                    new(-3.85f * SharedConstants.TILE_SIZE, 0), new(-4.1f * SharedConstants.TILE_SIZE, 0),
                    new(5.185f * SharedConstants.TILE_SIZE, 0), new(-5.185f * SharedConstants.TILE_SIZE, 0),
                ],
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The separate variant places eight pairs at ±(c ± 0.375) × 16, with centres c of 1.5,
        // 4.5, 7.5 and 10.5, which are 3 × 16 = 48 units apart. For example, 1.125 × 16 = 18 and
        // 1.875 × 16 = 30. The offsets use the literal 16 rather than SharedConstants.TILE_SIZE,
        // so they do not follow that constant. Damage, speed and duration match the plain down
        // attack, and it adds the satyr fireball cast sound.
        spells.Add(new SpellDataModel {
            Id = $"satyrboss_eye_attack:down:separate",
            CastSoundEffect = "event:/creature/Satyr/boss/satyr_boss_fireballs",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f * 2f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileVelocity = 12.8f * 4,
                RelativePositionOffsets = [
                    new(1.125f * 16f, 0), new(1.875f * 16f, 0),
                    new(-1.125f * 16f, 0), new(-1.875f * 16f, 0),
                    new(4.125f * 16f, 0), new(4.875f * 16f, 0),
                    new(-4.125f * 16f, 0), new(-4.875f * 16f, 0),
                    new(7.125f * 16f, 0), new(7.875f * 16f, 0),
                    new(-7.125f * 16f, 0), new(-7.875f * 16f, 0),
                    new(10.125f * 16f, 0), new(10.875f * 16f, 0),
                    new(-10.125f * 16f, 0), new(-10.875f * 16f, 0),
                ],
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        // The line variant fills each side with offsets from 1.125 to 11.625 tiles in steps of
        // 0.75 tile, which is (11.625 − 1.125) / 0.75 + 1 = 15 per side. It also has ±6-unit
        // entries near the centre, for 33 entries in all. Its duration of 0.15 × 25 × 2 = 7.5 is
        // longer than the 5.4 of the other down attacks at the same 51.2 speed, so velocity ×
        // duration reaches 384.
        spells.Add(new SpellDataModel {
            Id = $"satyrboss_eye_attack_line:down",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            CastSoundEffect = "event:/creature/Satyr/boss/satyr_boss_fireballs",
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 25f * 2f,
            ProjectileBaseArgs = new ProjectileBaseArgs {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs {
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileVelocity = 12.8f * 4,
                RelativePositionOffsets = [
                    new(6, 0), new(6, 0),
                    new(SharedConstants.TILE_SIZE * 1.125f, 0), new(SharedConstants.TILE_SIZE * 1.875f, 0), new(SharedConstants.TILE_SIZE * 2.625f, 0),
                    new(SharedConstants.TILE_SIZE * 3.375f, 0), new(SharedConstants.TILE_SIZE * 4.125f, 0), new(SharedConstants.TILE_SIZE * 4.875f, 0), new(SharedConstants.TILE_SIZE * 5.625f, 0),
                    new(-6, 0),
                    new(-SharedConstants.TILE_SIZE * 1.125f, 0), new(-SharedConstants.TILE_SIZE * 1.875f, 0), new(-SharedConstants.TILE_SIZE * 2.625f, 0),
                    new(-SharedConstants.TILE_SIZE * 3.375f, 0), new(-SharedConstants.TILE_SIZE * 4.125f, 0), new(-SharedConstants.TILE_SIZE * 4.875f, 0), new(-SharedConstants.TILE_SIZE * 5.625f, 0),
                    new(SharedConstants.TILE_SIZE * 6.375f, 0), new(SharedConstants.TILE_SIZE * 7.125f, 0), new(SharedConstants.TILE_SIZE * 7.875f, 0), new(SharedConstants.TILE_SIZE * 8.625f, 0), new(SharedConstants.TILE_SIZE * 9.375f, 0), new(SharedConstants.TILE_SIZE * 10.125f, 0), new(SharedConstants.TILE_SIZE * 10.875f, 0), new(SharedConstants.TILE_SIZE * 11.625f, 0),
                    new(-SharedConstants.TILE_SIZE * 6.375f, 0), new(-SharedConstants.TILE_SIZE * 7.125f, 0), new(-SharedConstants.TILE_SIZE * 7.875f, 0), new(-SharedConstants.TILE_SIZE * 8.625f, 0), new(-SharedConstants.TILE_SIZE * 9.375f, 0), new(-SharedConstants.TILE_SIZE * 10.125f, 0), new(-SharedConstants.TILE_SIZE * 10.875f, 0), new(-SharedConstants.TILE_SIZE * 11.625f, 0),
                ],
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        #endregion

        #region Desert Cult
        // The desert cult trap copies the satyr separate pattern, the satyr fireball sound, the
        // yellow cyclops display and the same damage. It adds a fifth pair centred at ±13.5 × 16
        // (13.125 × 16 = 210 and 13.875 × 16 = 222), for 20 offsets in all, also written with the
        // literal 16. Because the lists are written out separately, a change to the satyr pattern
        // does not carry over here.
        spells.Add(new SpellDataModel()
        {
            Id = $"vulcan_dungeon_trap_attack:down:separate",
            CastSoundEffect = "event:/creature/Satyr/boss/satyr_boss_fireballs",
            SpellTypeId = SpellTypes.MultipleProjectileAttack,
            ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
            AttackSpellArgs = new AttackSpellArgs
            {
                BaseMinDamage = new DamageTypesArray(physicalDmg: 8, coldDmg: 6),
                BaseMaxDamage = new DamageTypesArray(physicalDmg: 10, coldDmg: 8),
                AttackType = AttackType.Range,
                CanCrit = false,
                MaxTargets = 1,
                CanKnockback = true,
                BaseKnockback = 15f,
                DamageMultiplier = 1f,
            },
            SpellDuration = .15f * 18f * 2f,
            ProjectileBaseArgs = new ProjectileBaseArgs
            {
                IgnoreTerrain = false,
            },
            SpellTypeArgs = new MultipleProjectileSpellArgs
            {
                DirectionsAreRelativeToCasterDirection = true,
                ProjectileVelocity = 12.8f * 4,
                RelativePositionOffsets = [
                    new(1.125f * 16f, 0), new(1.875f * 16f, 0),
                    new(-1.125f * 16f, 0), new(-1.875f * 16f, 0),
                    new(4.125f * 16f, 0), new(4.875f * 16f, 0),
                    new(-4.125f * 16f, 0), new(-4.875f * 16f, 0),
                    new(7.125f * 16f, 0), new(7.875f * 16f, 0),
                    new(-7.125f * 16f, 0), new(-7.875f * 16f, 0),
                    new(10.125f * 16f, 0), new(10.875f * 16f, 0),
                    new(13.125f * 16f, 0), new(13.875f * 16f, 0),
                    new(-10.125f * 16f, 0), new(-10.875f * 16f, 0),
                    new(-13.125f * 16f, 0), new(-13.875f * 16f, 0),
                ],
                ProjectileCollisionCircleRadius = SmallProjectileRadius,
            },
            CanHit = ProjectileHitFlags.NoSharedFaction
        });
        #endregion
    }
}
