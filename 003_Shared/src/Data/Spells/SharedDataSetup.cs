/*
 * Builds the item-linked spell catalogue by appending one SpellDataModel per spell to a list that
 * the caller supplies. Each entry pairs a SpellTypeId with the args class for that type:
 * SingleProjectileSpellArgs for SingleProjectileAttack, HealSpellArgs for Heal, ExplosionSpellArgs
 * for Explosion, and so on. Entries refer to one another only by string id, through ChainSpells
 * tuples, ActionInProgress finish ids and a summon parameter, so renaming an Id breaks every
 * reference to it. The only state shared between entries is the terrain-hit value fetched once at
 * the top of the method.
 */
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Spells;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data.Spells;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends every entry in a fixed order and returns nothing. The list is not cleared first and
    /// no Id is checked for duplicates, so calling this twice on the same list adds each spell
    /// twice. A null list gets past the helper call but throws a NullReferenceException at the
    /// first Add, before any entry is stored.
    /// </summary>
    public static void SetupItemSpells(List<SpellDataModel> spells)
    {
        // Fetched once and assigned to ten projectile entries below as
        // PersistentProjectileTerrainHit: the plain, javelin, cone and multiple arrows, both Diana
        // scroll volleys, the tectonic hammer stone, the Victoria bow arrow, and the snakeskin and
        // feather volleys. If the helper returns a reference type, all ten share one instance, so
        // changing it through one entry changes it for all of them.
        var persistentTerrainHit = SharedWeaponSpellHelper.GetArrowPersistentProjectileTerrainHit();
        
        {
            // A single fire projectile spawned one unit up (Vector3.UnitZ is (0,0,1)) with a
            // collision radius of 6. Base damage is 7 to 8 Fire at multiplier 1, it can crit and
            // knock back 60, and MaxTargets is 1. On OnAnyHit it chains "item:ignite:fast", which
            // is registered further down, at the hit target. That chain is the burn-on-hit part of
            // this spell.
            spells.Add(new()
            {
                Id = "item:firebolt:0",
                DisplayName = "Firebolt",
                SpellTypeId = SpellType.SingleProjectileAttack,
                CastSoundEffect = Sfx.Effects.cast_fireball,
                ProjectileDisplayId = "fire_spell_new",
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = Vector3.UnitZ,
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "fireball_flame_3",
                    ProjectileCollisionCircleRadius = 6f,
                },
                SpellDuration = 2f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Fire = 7
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Fire = 8
                    },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageVfx = DamageVfxType.Fire
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                ChainSpells = [(SpellEvent.OnAnyHit, "item:ignite:fast", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        
        {
            // Same speed (320), cast height and trail emitter as Firebolt, but it sets no
            // AttackSpellArgs and no collision radius. Both chained spells fire on the same
            // OnAnyHit event. The first uses TargetGround, so it is placed at the impact point;
            // the second uses Target, so it goes to whatever was hit. CastSoundEffects takes a
            // list, here two events, where most entries set the single CastSoundEffect. CanHit is
            // EnemiesAndCaster rather than Firebolt's NoSharedFaction.
            spells.Add(new()
            {
                Id = "item:fireball:0",
                DisplayName = "Flaming Boulder",
                ProjectileDisplayId = "fireball_new",
                SpellTypeId = SpellType.SingleProjectileAttack,
                CastSoundEffects = [Sfx.Effects.cast_fireball_massive, Sfx.Effects.cast_fireball],
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = Vector3.UnitZ,
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "fireball_flame_3",
                },
                SpellDuration = 2f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                ChainSpells = [
                    (SpellEvent.OnAnyHit, "aoe_fire:0", Aura.Args.Target.TargetGround),
                    (SpellEvent.OnAnyHit, "item:fireball_explode:0", Aura.Args.Target.Target)
                ],
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // An instant spell whose only payload is applying "aura:item:ninja" through
            // SpellApplyAuraContext, with no attack args. SpellDuration is 3. CanHit is
            // EnemiesAndCaster, which is broader than the NoSharedFaction used by the stun,
            // ignite, poison and slow entries that follow the same pattern.
            spells.Add(new()
            {
                Id = "item:ninja",
                DisplayName = "Precise Strikes",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:item:ninja",
                    }
                },
                SpellDuration = 3f,
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Same instant aura-applier pattern as "item:ninja", here applying "aura:item:stun"
            // with SpellDuration 3. CanHit is NoSharedFaction.
            spells.Add(new()
            {
                Id = "item:stun",
                DisplayName = "Stunned",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:item:stun",
                    }
                },
                SpellDuration = 3f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Applies "aura:general:burning" with SpellDuration 3. Its DisplayName "Burning" also
            // appears on "item:ignite:fast", so DisplayName cannot tell the two apart; only the Id
            // and the aura id differ.
            spells.Add(new()
            {
                Id = "item:ignite",
                DisplayName = "Burning",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:burning",
                    }
                },
                SpellDuration = 3f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // The fast variant: it applies "aura:general:fast_burning" with SpellDuration 1
            // instead of 3. It is the chain target of Firebolt's OnAnyHit, so renaming this Id
            // would leave Firebolt's chain pointing at nothing.
            spells.Add(new()
            {
                Id = "item:ignite:fast",
                DisplayName = "Burning",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:fast_burning",
                    }
                },
                SpellDuration = 1f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Applies "aura:general:faint_poisoned" with SpellDuration 1. The Venomous Volley
            // scroll chains to this Id on OnAnyHit, so the Id must stay in step with that
            // ChainSpells tuple.
            spells.Add(new()
            {
                Id = "item:poison:fast",
                DisplayName = "Poisoned",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:faint_poisoned",
                    }
                },
                SpellDuration = 1f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Applies "aura:general:slowed" with SpellDuration 3. It follows the same shape as the
            // other instant aura entries above it.
            spells.Add(new()
            {
                Id = "item:slow",
                DisplayName = "Slowed",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:slowed",
                    }
                },
                SpellDuration = 3f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // An arrow with no DisplayName and no cast sound. It deals 9 to 11 Thrust, ranged,
            // crit-capable, with knockback 60 and one target. Velocity is 256f*2 = 512 and
            // SpellDuration is 5. ProjectileSpacVfxId is set to null explicitly, and the shared
            // terrain-hit value from the top of the method is attached.
            spells.Add(new()
            {
                Id = "item:arrow",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 11
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    ProjectileVelocity = 256f*2,
                    PersistentProjectileTerrainHit = persistentTerrainHit
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        
        {
            // Built like "item:arrow", but it uses the "ballista_arrow" display, deals 15 to 18
            // Thrust, and has SpellDuration 2 instead of 5. Velocity is the same 256f*2 = 512, and
            // the same shared terrain-hit value is attached.
            spells.Add(new()
            {
                Id = "item:javelin",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "ballista_arrow",
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 15
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 18
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 2f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    ProjectileVelocity = 256f*2,
                    PersistentProjectileTerrainHit = persistentTerrainHit
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        
        {
            // Four arrows at AnglesDeg -36, -12, 12 and 36, spaced 24 degrees apart and mirrored
            // about the aim line, with no arrow straight ahead.
            // DirectionsAreRelativeToCasterDirection is set, so the angles are measured from the
            // caster's facing. Each arrow has DamageMultiplier 0.75 on 9 to 11 Thrust, so a hit
            // rolling 10 gives 7.5 before other modifiers. Knockback is 60f * 2f = 120, and
            // SpellDuration is only 0.4.
            spells.Add(new()
            {
                Id = "item:arrow_cone",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 11
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f * 2f,
                    DamageMultiplier = 0.75f,
                },
                SpellDuration = 0.4f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 2, 0),
                    IsRelativeToCasterForward = true,
                    ProjectileVelocity = 356f,
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    DirectionsAreRelativeToCasterDirection = true,
                    AnglesDeg = [-36, -12, 12, 36],
                    ProjectileCollisionCircleRadius = 4f,
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // A single magic arrow dealing 9 to 11 Magical with MaxTargets 3, where the other
            // arrows here use 1. It spawns at (0,1,0), flies at 256f*2 = 512 and uses the
            // "small_waterball" trail emitter. UseParticleTrail is not set, unlike entries such as
            // Firebolt that set both fields.
            spells.Add(new()
            {
                Id = "item:diana_scroll:arrow",
                DisplayName = "Conjured Arrow",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.SingleProjectileAttack,
                CastSoundEffect = "event:/spells/cast_spell_projectile",
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 11
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 3,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 1, 0),
                    ProjectileVelocity = 256f*2,
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    ParticleTrailEmitterId = "small_waterball"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Eight projectiles at 0, ±45, ±90, ±135 and 180 degrees from the caster's facing, 45
            // degrees apart, covering the full circle. Each deals 9 to 11 Magical at multiplier
            // 0.75, with knockback 220 against the 120 of the thrust cone. The cast position,
            // velocity 356 and collision radius 4 match "item:arrow_cone".
            spells.Add(new()
            {
                Id = "item:diana_scroll:arrowcone",
                DisplayName = "Protective Volley",
                CastSoundEffect = "event:/spells/cast_spell_projectile_volley",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 11
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 220f,
                    DamageMultiplier = 0.75f,
                },
                SpellDuration = 0.4f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 2, 0),
                    IsRelativeToCasterForward = true,
                    ProjectileVelocity = 356f,
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    DirectionsAreRelativeToCasterDirection = true,
                    AnglesDeg = [0, 45, 90, 135, 180, -45, -90, -135],
                    ProjectileCollisionCircleRadius = 4f,
                    ParticleTrailEmitterId = "small_waterball"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // A thrown dagger dealing 9 to 11 Thrust with CanKnockback false, so no BaseKnockback
            // is given. Velocity is 256f*1.6f = 409.6 and SpellDuration is 0.25, the shortest of
            // the arrow-like entries. It is one of the few projectiles here that gets no
            // PersistentProjectileTerrainHit.
            spells.Add(new()
            {
                Id = "item:dagger_throw",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "dagger",
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 11
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 0.25f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    ProjectileVelocity = 256f*1.6f,
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // An explosion of radius 24 at the cast point (Vector3.Zero offset). SpellDuration is
            // 9f / 60f = 0.15. Each hit rolls 5 to 10 on both Fire and Bash, cannot crit, and
            // MaxTargets 999 caps it only in very large crowds. CanHit is EnemiesAndCaster, so the
            // caster is a valid target of its own blast.
            spells.Add(new()
            {
                Id = "explosive_arrow_explosion",
                DisplayName = "Explosion",
                SpellTypeId = SpellType.Explosion,
                CastSoundEffect = "event:/hits/explosive/bombs",
                SpellTypeArgs = new ExplosionSpellArgs
                {
                    Radius = 24f,
                    RelativeCastPosition = Vector3.Zero,
                    SpacVfx = "vfx_explosion1",
                },
                SpellDuration = 9f / 60f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray() { Fire = 5, Bash = 5 },
                    BaseMaxDamage = new DamageTypesArray() { Fire = 10, Bash = 10 },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Range,
                    CanCrit = false,
                    MaxTargets = 999,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageVfx = DamageVfxType.Explosion
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster
            });
        }
        {
            // Applies "aura:general:strong_poisoned" with SpellDuration 5. Like
            // "explosive_arrow_explosion", its Id has no "item:" prefix, so any code that selects
            // spells by that prefix would not match it.
            spells.Add(new()
            {
                Id = "poison_arrow_hit",
                DisplayName = "Poisoned",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:strong_poisoned",
                    }
                },
                SpellDuration = 5f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Uses MultipleProjectileSpellArgs but sets neither AnglesDeg nor OffsetsAnglesDeg, so
            // the spread comes from whatever those fields default to. It deals 20 to 22 Thrust,
            // the highest arrow damage in this method. Velocity is 256f*2 = 512 and SpellDuration
            // is 2.
            spells.Add(new()
            {
                Id = "item:multiple_arrow",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 20
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 22
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 2f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    ProjectileVelocity = 256f*2,
                    PersistentProjectileTerrainHit = persistentTerrainHit
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Summons the creature EntityIds.JumpingSkull with SpellDuration 5. CanHit is None,
            // the only entry here with that flag, so this spell never picks a hit target.
            spells.Add(new()
            {
                Id = "item:summon_skull:0",
                DisplayName = "Summon Jumping Skull",
                SpellTypeId = SpellType.SummonCreature,
                CastSoundEffect = Sfx.Effects.cast_spell_summon,
                SpellTypeArgs = new SummonCreatureSpellArgs
                {
                    SpawnBaseId = EntityIds.JumpingSkull
                },
                SpellDuration = 5f,
                CanHit = ProjectileHitFlags.None
            });
        }
        {
            // Its spawn id comes from Guid.Parse on a literal rather than an EntityIds constant.
            // Guid.Parse throws a FormatException if that text is ever made malformed, and the
            // throw happens while this method runs, stopping every entry after this one from being
            // added. CanHit is Caster.
            spells.Add(new()
            {
                Id = "item:summon_bilian:0",
                DisplayName = "Summon Bilian the Hothead",
                SpellTypeId = SpellType.SummonCreature,
                CastSoundEffects = [Sfx.Effects.cast_spell_summon, "event:/hits/weapons/blunt/blunt_hit_bone"],
                SpellTypeArgs = new SummonCreatureSpellArgs
                {
                    SpawnBaseId = Guid.Parse("a9cca979-2733-4e6d-989e-de5590b19530")
                },
                SpellDuration = 5f,
                CanHit = ProjectileHitFlags.Caster
            });
        }
        {
            // Summons EntityIds.Potman with SpellDuration 1. It plays two cast sounds, the summon
            // effect and a stone hit. The Ashman entry below is identical apart from its Id,
            // DisplayName and spawn id.
            spells.Add(new()
            {
                Id = "item:summon_potman",
                DisplayName = "Summon a Potman",
                SpellTypeId = SpellType.SummonCreature,
                CastSoundEffects = [Sfx.Effects.cast_spell_summon, Sfx.Weapons.blunt_hit_stone],
                SpellTypeArgs = new SummonCreatureSpellArgs
                {
                    SpawnBaseId = EntityIds.Potman
                },
                SpellDuration = 1f,
                CanHit = ProjectileHitFlags.Caster
            });
        }
        {
            // Mirrors "item:summon_potman" exactly, but spawns EntityIds.Ashman.
            spells.Add(new()
            {
                Id = "item:summon_ashman",
                DisplayName = "Summon an Ashman",
                SpellTypeId = SpellType.SummonCreature,
                CastSoundEffects = [Sfx.Effects.cast_spell_summon, Sfx.Weapons.blunt_hit_stone],
                SpellTypeArgs = new SummonCreatureSpellArgs
                {
                    SpawnBaseId = EntityIds.Ashman
                },
                SpellDuration = 1f,
                CanHit = ProjectileHitFlags.Caster
            });
        }
        {
            // A heal with a default HealSpellArgs, so the heal amount comes from that type's
            // defaults or from whatever casts it. "food:start" names this Id as its finishing
            // spell, so the two Ids must stay in step.
            spells.Add(new()
            {
                Id = "food:eat",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs(),
                CanHit = ProjectileHitFlags.Caster,
                CastSoundEffect = Sfx.Effects.eat
            });
        }
        {
            // Same as "food:eat" except for the drink sound. No entry in this method chains to it.
            spells.Add(new()
            {
                Id = "food:drink",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs(),
                CanHit = ProjectileHitFlags.Caster,
                CastSoundEffect = Sfx.Effects.drink
            });
        }
        {
            // A progress action that casts "food:eat" once progress reaches 100, showing the
            // StringLookup.Spells.Eating text while it runs. It sets no SpellDuration.
            spells.Add(new()
            {
                Id = "food:start",
                SpellTypeId = SpellType.ActionInProgress,
                SpellTypeArgs = new ActionInProgressSpellArgs
                {
                    InProgressStringKey = StringLookup.Spells.Eating,
                    OnFinishedSpellCastId = "food:eat",
                    RequiredProgress = 100f
                },
                CanHit = ProjectileHitFlags.Caster
            });
        }
        
        {
            // An InstantSingleTarget entry with no ApplyAura, so it carries only the eat sound, a
            // duration of 1 and a Caster target. ProjectileBaseArgs is assigned `default`
            // explicitly rather than a new instance.
            spells.Add(new()
            {
                Id = "item:auras:eat",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs(),
                SpellDuration = 1,
                ProjectileBaseArgs = default,
                CanHit = ProjectileHitFlags.Caster,
                CastSoundEffect = Sfx.Effects.eat
            });
        }
        {
            // Identical to "item:auras:eat" apart from its Id and the drink sound.
            spells.Add(new()
            {
                Id = "item:auras:drink",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs(),
                SpellDuration = 1,
                ProjectileBaseArgs = default,
                CanHit = ProjectileHitFlags.Caster,
                CastSoundEffect = Sfx.Effects.drink
            });
        }
        
        {
            // A heal with default args and CanHit Everyone, with no sound and no duration.
            spells.Add(new()
            {
                Id = "spell:repair",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs(),
                CanHit = ProjectileHitFlags.Everyone
            });
        }
        {
            // The same as "spell:repair" but with the drink sound. The two entries differ only in
            // Id and sound.
            spells.Add(new()
            {
                Id = "spell:heal",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs(),
                CanHit = ProjectileHitFlags.Everyone,
                CastSoundEffect = Sfx.Effects.drink
            });
        }
        {
            // The same aura id is both applied by the heal and named as the BlockingAuraId. A
            // successful cast therefore puts on the aura that its own blocking check looks for,
            // and while that aura lasts, a further cast of this spell is blocked.
            spells.Add(new()
            {
                Id = "spell:potion_heal",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs()
                {
                    ApplyAuraIds = ["aura:special:potion_cooldown"],
                    BlockingAuraId = "aura:special:potion_cooldown"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
                CastSoundEffect = Sfx.Effects.drink
            });
        }
        {
            // A poison projectile dealing 8 to 14 Poison with no crit and MaxTargets 99. It uses
            // the "poison_bolt" display and the "fireball_green_flame" trail, fired from (0,0,1)
            // at 320 with SpellDuration 1.5.
            spells.Add(new()
            {
                Id = "item:necrobolt:0",
                DisplayName = "Necrotic Bolt",
                ProjectileDisplayId = "poison_bolt",
                SpellTypeId = SpellType.SingleProjectileAttack,
                CastSoundEffect = "event:/spells/cast_spell_necro",
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = Vector3.UnitZ,
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "fireball_green_flame",
                },
                SpellDuration = 1.5f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Poison = 8
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Poison = 14
                    },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99,
                    CanKnockback = true,
                    BaseKnockback = 60f
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A heal with InstantHeal 0 and SlowHeal 20 over SlowHealTime 10. If the slow heal is
            // spread evenly, that works out to 2 per unit of time. CanHit is Caster only.
            spells.Add(new()
            {
                Id = "item:heal_scroll:regen",
                DisplayName = "Regeneration",
                SpellTypeId = SpellType.Heal,
                SpellTypeArgs = new HealSpellArgs()
                {
                    SlowHeal = 20f,
                    SlowHealTime = 10,
                    InstantHeal = 0
                },
                SpellDuration = 1,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.Caster
            });
        }
        {
            // Deals 5 to 8 Earth without knockback or crit. Only an OnEntityHit, not any hit,
            // chains "item:druid_scroll:root_applier" onto the target. IgnoreTerrain is set to
            // false explicitly on its ProjectileBaseArgs.
            spells.Add(new()
            {
                Id = "item:druid_scroll:root",
                DisplayName = "Rooting Strike",
                SpellTypeId = SpellType.SingleProjectileAttack,
                CastSoundEffect = "event:/spells/cast_spell_nature",
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new ()
                    {
                        Earth = 5
                    },
                    BaseMaxDamage = new ()
                    {
                        Earth = 8
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageMultiplier = 1f
                },
                SpellDuration = 1.5f,
                ProjectileDisplayId = "poison_bolt",
                ProjectileBaseArgs = new ProjectileBaseArgs()
                {
                    IgnoreTerrain = false
                },
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = Vector3.UnitZ,
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "fireball_green_flame",
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "item:druid_scroll:root_applier", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Applies "aura:item:druid_root" and has no SpellDuration or sound of its own. It is
            // reached only through the Rooting Strike chain above, and renaming its Id breaks that
            // link.
            spells.Add(new()
            {
                Id = "item:druid_scroll:root_applier",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs()
                {
                    ApplyAura = new SpellApplyAuraContext()
                    {
                        AuraId = "aura:item:druid_root"
                    }
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A mass heal of 0.25 of each target's maximum health within radius 80, with
            // SpellDuration 10. The fraction is written as 0.25, not 25: a target with 200 maximum
            // health would get 50. CanHit FriendlyAoE appears only on the two mass heals.
            spells.Add(new()
            {
                Id = "item:mass_heal:tier_0",
                DisplayName = "Minor Mass Heal",
                SpellTypeId = SpellType.MassHeal,
                CastSoundEffect = "event:/spells/cast_spell_healing",
                SpellTypeArgs = new MassHealSpellArgs()
                {
                    DoPercentageHealing = true,
                    PercentageOfMaxHealth = 0.25f,
                    Radius = 80f
                },
                SpellDuration = 10f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.FriendlyAoE
            });
        }
        
        {
            // The same as tier_0 except that PercentageOfMaxHealth is 0.40, so the 200-health
            // example gives 80 instead of 50.
            spells.Add(new()
            {
                Id = "item:mass_heal:tier_2",
                DisplayName = "Superior Mass Heal",
                SpellTypeId = SpellType.MassHeal,
                CastSoundEffect = "event:/spells/cast_spell_healing",
                SpellTypeArgs = new MassHealSpellArgs()
                {
                    DoPercentageHealing = true,
                    PercentageOfMaxHealth = 0.40f,
                    Radius = 80f
                },
                SpellDuration = 10f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.FriendlyAoE
            });
        }
        {
            // Hook speed is 8 * 64 = 512, and SpellDuration is 30f/160f = 0.1875. On an entity hit
            // it chains "item:hook:0", which defines how the target is attached. The collision is
            // 6 wide and 22 high.
            spells.Add(new()
            {
                Id = "item:grappling_hook:0",
                DisplayName = "Grappling Hook",
                ProjectileDisplayId = "hook",
                CastSoundEffect = "event:/items/chain_throw",
                SpellTypeId = SpellType.LineGrappleHook,
                SpellTypeArgs = new LineGrappleHookSpellArgs()
                {
                    Speed = 8 * 64,
                    ProjectileCollisionCircleRadius = 6,
                    ProjectileCollisionHeight = 22,
                },
                SpellDuration = 30f/160f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "item:hook:0", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Faster than tier 0 at 9 * 64 = 576, with SpellDuration 25f/90f ≈ 0.278. It chains
            // the same "item:hook:0" attach spell.
            spells.Add(new()
            {
                Id = "item:grappling_hook:1",
                DisplayName = "Grappling Hook",
                ProjectileDisplayId = "hook",
                CastSoundEffect = "event:/items/chain_throw",
                SpellTypeId = SpellType.LineGrappleHook,
                SpellTypeArgs = new LineGrappleHookSpellArgs()
                {
                    Speed = 9 * 64,
                    ProjectileCollisionCircleRadius = 6,
                    ProjectileCollisionHeight = 22,
                },
                SpellDuration = 25f/90f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "item:hook:0", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Same speed as tier 1 (576), with SpellDuration 55f/180f ≈ 0.306. It uses the
            // "hook_hand" display and CanHit EveryoneElse. It chains "item:hook:1", the attach
            // variant that can steal from another carrier, so the hook and its attach spell must
            // be changed together.
            spells.Add(new()
            {
                Id = "item:grappling_hook:2",
                DisplayName = "Magical Hook",
                ProjectileDisplayId = "hook_hand",
                CastSoundEffect = "event:/items/chain_throw",
                SpellTypeId = SpellType.LineGrappleHook,
                SpellTypeArgs = new LineGrappleHookSpellArgs()
                {
                    Speed = 9 * 64,
                    ProjectileCollisionCircleRadius = 6,
                    ProjectileCollisionHeight = 22,
                },
                SpellDuration = 55f/180f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "item:hook:1", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.EveryoneElse
            });
        }
        {
            // The attach step chained by the first two grappling hooks. It uses AttachPriority
            // PlayerOrNpc with FavourHookAttachFunctionalityEnabled, and has no
            // AllowStealFromOtherCarrier.
            spells.Add(new()
            {
                Id = "item:hook:0",
                DisplayName = "Hook",
                SpellTypeId = SpellType.Hook,
                CastSoundEffect = "event:/items/chain_hit",
                SpellTypeArgs = new HookSpellArgs
                {
                    AttachPriority = EntityAttachPriority.PlayerOrNpc,
                    FavourHookAttachFunctionalityEnabled = true
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // The attach step for "Magical Hook". It uses AttachPriority MagicSteal and
            // AllowStealFromOtherCarrier, and its CanHit EveryoneElse matches the hook that chains
            // it.
            spells.Add(new()
            {
                Id = "item:hook:1",
                DisplayName = "Magical Hook",
                SpellTypeId = SpellType.Hook,
                CastSoundEffect = "event:/items/chain_hit",
                SpellTypeArgs = new HookSpellArgs
                {
                    AttachPriority = EntityAttachPriority.MagicSteal,
                    AllowStealFromOtherCarrier = true,
                    FavourHookAttachFunctionalityEnabled = true
                },
                CanHit = ProjectileHitFlags.EveryoneElse
            });
        }
        {
            // A boulder dealing 9 to 11 Bash that can hit up to 5 targets. It is tagged
            // AttackType.Melee even though it flies at 256. SpellDuration is 30f/60f = 0.5, the
            // collision radius and height are both 5, and the shared terrain-hit value is
            // attached.
            spells.Add(new()
            {
                Id = "item:tectonic_hammer:projectile",
                DisplayName = "Stone Throw",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "boulder",
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 11
                    },
                    AttackType = AttackType.Melee,
                    CanCrit = true,
                    MaxTargets = 5,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 30f/60f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    ProjectileVelocity = 256f,
                    ProjectileCollisionCircleRadius = 5f,
                    ProjectileCollisionHeight = 5f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "cyclops_projectile_particle",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // A homing arrow with HomingTurnRate 4, faster-turning than Splash's 2.5. It flies at
            // 256f * 2 = 512 and deals 9 to 11 Thrust. It uses the "fireball_flame" trail and the
            // shared terrain-hit value.
            spells.Add(new()
            {
                Id = "item:victoria_bow:arrow",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow",
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Thrust = 9
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Thrust = 11
                    },
                    AttackType = AttackType.Range,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 3f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    IsHoming = true,
                    HomingTurnRate = 4,
                    ProjectileVelocity = 256f * 2,
                    ProjectileCollisionCircleRadius = 5f,
                    ProjectileCollisionHeight = 5f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "fireball_flame",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // First of five Force Blast tiers, 0 to 4, that share every field except the Bash
            // range. Each tier raises both ends by 4: 6–8, 10–12, 14–16, 18–20, 22–24. All five
            // are magic and crit-capable, flying at 320 from (0,0,1) with SpellDuration 1.5.
            spells.Add(new()
            {
                Id = "item:scroll:bolt:0",
                DisplayName = "Force Blast",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 6
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 8
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // First of five Stoneskin tiers that differ only in Id and in the aura suffix,
            // "aura:item:shield:0" to ":4". The tier number in the Id matches the aura suffix, so
            // adding a tier means adding both the entry and the matching aura. CanHit is
            // EnemiesAndCaster.
            spells.Add(new()
            {
                Id = "item:scroll:shield:0",
                DisplayName = "Stoneskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:shield:0",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Force Blast tier 1, dealing 10 to 12 Bash, 4 more than tier 0 at both ends.
            spells.Add(new()
            {
                Id = "item:scroll:bolt:1",
                DisplayName = "Force Blast",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 10
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 12
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,
                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Stoneskin tier 1, applying "aura:item:shield:1".
            spells.Add(new()
            {
                Id = "item:scroll:shield:1",
                DisplayName = "Stoneskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:shield:1",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Force Blast tier 2, dealing 14 to 16 Bash.
            spells.Add(new()
            {
                Id = "item:scroll:bolt:2",
                DisplayName = "Force Blast",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 14
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 16
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Stoneskin tier 2, applying "aura:item:shield:2".
            spells.Add(new()
            {
                Id = "item:scroll:shield:2",
                DisplayName = "Stoneskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:shield:2",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Force Blast tier 3, dealing 18 to 20 Bash.
            spells.Add(new()
            {
                Id = "item:scroll:bolt:3",
                DisplayName = "Force Blast",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 18
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 20
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Stoneskin tier 3, applying "aura:item:shield:3".
            spells.Add(new()
            {
                Id = "item:scroll:shield:3",
                DisplayName = "Stoneskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:shield:3",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Force Blast tier 4, dealing 22 to 24 Bash, the top of the 4-per-tier progression.
            spells.Add(new()
            {
                Id = "item:scroll:bolt:4",
                DisplayName = "Force Blast",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Bash = 22
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Bash = 24
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Stoneskin tier 4, applying "aura:item:shield:4".
            spells.Add(new()
            {
                Id = "item:scroll:shield:4",
                DisplayName = "Stoneskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:shield:4",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // First of three Magus Bolt entries, each with DisplayName "Magus Bolt". They copy the
            // Force Blast projectile but deal Magical damage: 8–10 here, then 12–14 and 16–18, a
            // step of 4 per entry. Only the Id tells the three apart.
            spells.Add(new()
            {
                Id = "item:scroll:magus_minerva:0",
                DisplayName = "Magus Bolt",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 8
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 10
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // The middle Magus Bolt, dealing 12 to 14 Magical.
            spells.Add(new()
            {
                Id = "item:scroll:magus_mars:0",
                DisplayName = "Magus Bolt",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 12
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 14
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // The strongest Magus Bolt, dealing 16 to 18 Magical. Its projectile settings are
            // otherwise identical to the other two.
            spells.Add(new()
            {
                Id = "item:scroll:magus_ceres:0",
                DisplayName = "Magus Bolt",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 16
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 18
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 1.5f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "small_fireball_blue",
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // Summons EntityIds.LightningStrike and passes a "spellid" parameter naming
            // "lightning_arrow_hit_damage", the next entry. The spawned entity receives that link
            // as a plain string, so renaming the damage entry means editing this dictionary value
            // as well.
            spells.Add(new()
            {
                Id = "lightning_arrow_hit",
                DisplayName = "Summon Lightning",
                ProjectileDisplayId = "summon",
                SpellTypeId = SpellType.SummonCreature,
                CastSoundEffect = Sfx.Effects.cast_fireball_massive,
                SpellTypeArgs = new SummonCreatureSpellArgs
                {
                    SpawnBaseId = EntityIds.LightningStrike,
                    Parameters = new Dictionary<string, string>()
                    {
                        {"spellid", "lightning_arrow_hit_damage"}
                    }
                },
                SpellDuration = 5f,
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // The damage spell named by the summon above. It is a radius-32 explosion with
            // SpellDuration 9f/60f = 0.15 and the "no_vfx" display. It deals 20 to 25 Magical
            // without crit or knockback, with MaxTargets 1 and CanHit EveryoneElse.
            spells.Add(new()
            {
                Id = "lightning_arrow_hit_damage",
                ProjectileDisplayId = "no_vfx",
                SpellTypeId = SpellType.Explosion,
                SpellTypeArgs = new ExplosionSpellArgs()
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero
                },
                SpellDuration = 9f/60f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray() { Magical = 20 },
                    BaseMaxDamage = new DamageTypesArray() { Magical = 25 },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.Fire
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.EveryoneElse
            });
        }
        {
            // Three projectiles at 0, +20 and -20 degrees from the caster's facing, each dealing 8
            // to 10 Earth at multiplier 0.75 with knockback 220. Every hit, entity or not, chains
            // "item:poison:fast" at the target.
            spells.Add(new()
            {
                Id = "item:scroll:snakeskin:0",
                DisplayName = "Venomous Volley",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "arrow_spell",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                CastSoundEffect = "event:/spells/cast_spell_nature",
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Earth = 8
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Earth = 10
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 220f,
                    DamageMultiplier = 0.75f,
                },
                SpellDuration = 0.4f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 2, 0),
                    IsRelativeToCasterForward = true,
                    ProjectileVelocity = 356f,
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    DirectionsAreRelativeToCasterDirection = true,
                    AnglesDeg = [0, 20, -20],
                    ProjectileCollisionCircleRadius = 4f,
                    ParticleTrailEmitterId = "small_fireball_green"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
                ChainSpells = [(SpellEvent.OnAnyHit, "item:poison:fast", Aura.Args.Target.Target)],
            });
        }
        {
            // Applies "aura:item:nature_resistance:short" as an instant aura. It sets no
            // SpellDuration or sound.
            spells.Add(new()
            {
                Id = "item:scroll:snakeskin_charged:0",
                DisplayName = "Snakeskin",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:item:nature_resistance:short",
                    }
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster,
            });
        }
        {
            // Uses the same three-way 0/+20/-20 spread, velocity and cast position as Venomous
            // Volley. It deals 6 to 9 Magical at 0.75 with the "feather" display and chains
            // nothing.
            spells.Add(new()
            {
                Id = "item:minerva_scroll:feathers",
                DisplayName = "Feather Volley",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = "feather",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                CastSoundEffect = "event:/spells/cast_spell_projectile",
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 6
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 9
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 220f,
                    DamageMultiplier = 0.75f,

                },
                SpellDuration = 0.4f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 2, 0),
                    IsRelativeToCasterForward = true,
                    ProjectileVelocity = 356f,
                    PersistentProjectileTerrainHit = persistentTerrainHit,
                    DirectionsAreRelativeToCasterDirection = true,
                    AnglesDeg = [0, 20, -20],
                    ProjectileCollisionCircleRadius = 4f,
                    ParticleTrailEmitterId = "small_waterball"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // A cone attached to the caster (AttachProjectileToEntity true) with range 80 and
            // AngularWidth 1. If that width is in radians, it is about 57 degrees. It deals 9 to
            // 11 Magical to up to 99 targets with knockback 75f*2 = 150, and SpellDuration is
            // 30f/60f = 0.5.
            spells.Add(new()
            {
                Id = "item:minerva_scroll:strike",
                DisplayName = "Divine Strike",
                ProjectileDisplayId = "projectile_lightning_bolt",
                CastSoundEffects = [Sfx.Effects.cast_fireball_massive, Sfx.Effects.cast_spell_lightning],
                SpellTypeId = SpellType.ConeAttack,
                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Range = 80f,
                    AngularWidth = 1f
                },
                SpellDuration = 30f/60f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray() { Magical = 9 },
                    BaseMaxDamage = new DamageTypesArray() { Magical = 11 },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99,
                    CanKnockback = true,
                    BaseKnockback = 75f*2
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = true,
                    IgnoreTerrain = false
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A boulder dealing 6 to 8 Magical that, on an entity hit, chains
            // "item:tectonic_scroll:shrapnel" at the target. The follow-up cone is where the
            // larger Bash damage comes from.
            spells.Add(new()
            {
                Id = "item:tectonic_scroll:boulder",
                DisplayName = "Shrapnel Shot",
                ProjectileDisplayId = "boulder",
                CastSoundEffects = [Sfx.Effects.cast_spell_cosmo, Sfx.Effects.cast_spell_stone],
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Magical = 6
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Magical = 8
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 1,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f,

                },
                SpellDuration = 2f,
                ProjectileBaseArgs = new ProjectileBaseArgs(),
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    ProjectileVelocity = 320f,
                    UseParticleTrail = true,
                    ParticleTrailEmitterId = "earthquake_tiny",
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "item:tectonic_scroll:shrapnel", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // The follow-up cone from Shrapnel Shot. It has range 80, AngularWidth 0.8 and no
            // RelativeCastPosition, and deals 10 to 15 Bash to up to 99 targets with knockback
            // 150. SpellDuration is 15f/60f = 0.25. It is not attached to an entity and does not
            // ignore terrain.
            spells.Add(new()
            {
                Id = "item:tectonic_scroll:shrapnel",
                DisplayName = "Shrapnel Shot",
                ProjectileDisplayId = "projectile_scattershot",
                SpellTypeId = SpellType.ConeAttack,
                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    Range = 80f,
                    AngularWidth = 0.8f
                },
                SpellDuration = 15f/60f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray() { Bash = 10 },
                    BaseMaxDamage = new DamageTypesArray() { Bash = 15 },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99,
                    CanKnockback = true,
                    BaseKnockback = 75f*2
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                    IgnoreTerrain = false
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A cone whose AngularWidth is MathF.Tau, which is 2π ≈ 6.283, a full turn in radians.
            // It therefore reaches all around the caster out to 48. It deals only 2 to 4 Bash but
            // is the only entry here with StunPower set, at 1.
            spells.Add(new()
            {
                Id = "item:tectonic_scroll:tremor",
                DisplayName = "Tremor Shot",
                CastSoundEffect = "event:/creature/minerva/minerva_wingflap",
                SpellTypeId = SpellType.ConeAttack,
                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Range = 48f,
                    AngularWidth = MathF.Tau
                },
                SpellDuration = 30f/60f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray() { Bash = 2 },
                    BaseMaxDamage = new DamageTypesArray() { Bash = 4 },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99,
                    CanKnockback = true,
                    BaseKnockback = 60f,
                    StunPower = 1f
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = true,
                    IgnoreTerrain = false
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Damage is built with the nine-argument DamageTypesArray constructor, where only the
            // seventh slot is non-zero (10 to 15). Which damage type that slot is follows the
            // constructor's parameter order, so reordering those parameters silently changes this
            // spell. Knockback is 50f*2f = 100. On an entity hit it chains "mirage_scroll:slow".
            spells.Add(new()
            {
                Id = "item:mirage_scroll:confusion",
                DisplayName = "Mental Illusions",
                ProjectileSpacVfxId = null,
                SpellTypeId = SpellType.SingleProjectileAttack,
                SpellDuration = 1.5f,
                CastSoundEffect = "event:/spells/cast_spell_water",
                AttackSpellArgs = new AttackSpellArgs()
                {
                    BaseMinDamage = new(0f, 0f, 0f, 0f, 0f, 0f, 10f, 0f, 0f),
                    BaseMaxDamage = new(0f, 0f, 0f, 0f, 0f, 0f, 15f, 0f, 0f),
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 999,
                    CanKnockback = true,
                    BaseKnockback = 50f*2f,
                    DamageVfx = DamageVfxType.Confusion
                },
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    ProjectileVelocity = 150f,
                    ProjectileCollisionCircleRadius = 5f,
                    ParticleTrailEmitterId = "small_waterball",
                    UseParticleTrail = true,
                    ProjectileCollisionHeight = 5f,
                    
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "mirage_scroll:slow", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Overrides the default args of "aura:npc:slow" for this application only.
            // MovementSpeed gets Multiplier -0.5 and Duration is 4.5. If the multiplier is added
            // to a base of 1, a speed of 100 becomes 50. The Id has no "item:" prefix and is
            // referenced by Mental Illusions.
            spells.Add(new()
            {
                Id = "mirage_scroll:slow",
                DisplayName = "Aqua Bolt",
                CastSoundEffect = "event:/spells/cast_spell_water",
                ProjectileSpacVfxId = null,
                ProjectileDisplayId = null,
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellDuration = 1.5f,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new()
                    {
                        AuraId = "aura:npc:slow",
                        OverrideArgs = new StatsChangeAuraArgs
                        {
                            StatsToAdd = new Dictionary<string, StatModificationData>()
                            {
                                {StatId.MovementSpeed, new()
                                {
                                    Multiplier = -0.5f
                                }}
                            },
                            Duration = 4.5f
                        }
                    },
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A homing projectile (turn rate 2.5) with AttackSpellArgs explicitly null, so its
            // direct hit carries no attack of its own. On any hit it chains
            // "mirage_scroll:splash", which holds the actual damage.
            spells.Add(new()
            {
                Id = "item:mirage_scroll:watersplash",
                DisplayName = "Splash",
                ProjectileSpacVfxId = null,
                SpellTypeId = SpellType.SingleProjectileAttack,
                AttackSpellArgs = null,
                SpellDuration = 1f,
                CastSoundEffects = ["event:/spells/cast_massive_fireball",
                    "event:/spells/cast_spell_water"],
                SpellTypeArgs = new SingleProjectileSpellArgs
                {
                    ProjectileVelocity = 150f,
                    ProjectileCollisionCircleRadius = 5f,
                    ParticleTrailEmitterId = "small_waterball",
                    UseParticleTrail = true,
                    ProjectileCollisionHeight = 5f,
                    IsHoming = true,
                    HomingTurnRate = 2.5f
                },
                ChainSpells = [(SpellEvent.OnAnyHit, "mirage_scroll:splash", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // An explosion of radius 32 at the impact point. It uses the same nine-slot layout as
            // Mental Illusions, with the seventh slot at 15 to 20, and hits up to 999 targets with
            // knockback 100. CanHit is EnemiesAndCaster, so a caster inside the radius is a valid
            // target.
            spells.Add(new()
            {
                Id = "mirage_scroll:splash",
                DisplayName = "Aqua Bomb",
                SpellTypeId = SpellType.Explosion,
                CastSoundEffect = "event:/spells/cast_spell_water",
                SpellTypeArgs = new ExplosionSpellArgs
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero,
                },
                SpellDuration = 1.5f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 0f, 0f, 15f, 0f, 0f),
                    BaseMaxDamage = new DamageTypesArray(0f, 0f, 0f, 0f, 0f, 0f, 20f, 0f, 0f),
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = true,
                    MaxTargets = 999,
                    CanKnockback = true,
                    BaseKnockback = 50f*2f,
                    DamageVfx = DamageVfxType.Confusion
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster
            });
        }
        {
            // Applies "aura:general:petrified" with SpellDuration 5. CanHit is NoSharedFaction.
            spells.Add(new()
            {
                Id = "item:medusa_shield:petrify",
                DisplayName = "Petrify",
                SpellTypeId = SpellType.InstantSingleTarget,
                SpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = new SpellApplyAuraContext
                    {
                        AuraId = "aura:general:petrified",
                    }
                },
                SpellDuration = 5f,
                CanHit = ProjectileHitFlags.NoSharedFaction,
            });
        }
        {
            // An area tick of radius 32 and height 20 attached to the caster, dealing 10 to 13
            // Cut. TimeBetweenTicks is 0.56, and SpellDuration is 30f / 60f = 0.5, the same as
            // MinimumTimeBetweenHits. It is the only entry here that sets SkipEntityStats, and
            // CanAffectEnvironment is true.
            spells.Add(new()
            {
                Id = "item:pyzifax:bladestorm",
                SpellTypeId = SpellType.AreaOfEffect,
                SpellTypeArgs = new AreaOfEffectSpellArgs
                {
                    Radius = 32f,
                    TimeBetweenTicks = 0.56f,
                    Height = 20,
                    CanAffectEnvironment = true,
                    RelativeCastPosition = new()
                },
                AttackSpellArgs = new AttackSpellArgs
                {
                    AttackType = AttackType.Melee,
                    DamageMultiplier = 1,
                    BaseMaxDamage = new DamageTypesArray() { Cut = 13 },
                    BaseMinDamage = new DamageTypesArray() { Cut = 10 },
                    SkipEntityStats = true,
                    DamageVfx = DamageVfxType.CriticalFucker,
                    MaxTargets = 99
                },
                SpellDuration = 30f / 60f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = true,
                    MinimumTimeBetweenHits = 30f/60f
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A line of width 1 that grows from StartLength 0 to EndLength 96 over GrowthTime 0.4,
            // which is 240 units per second if growth is linear. Each entity it hits at most every
            // 0.6 seconds takes 10 to 15 Fire and gets "burning:0" chained on. It tags its damage
            // source as DamageSourceType.DamagingArea.
            spells.Add(new()
            {
                Id = "spell:phoenix_cape:fireline",
                SpellTypeId = SpellType.LineAttack,
                SpellTypeArgs = new LineAttackSpellArgs
                {
                    RelativeCastPosition = new Vector3(0, 0, 0),
                    Width = 1f,
                    UseEmitter = true,
                    ParticleEmitterId = "flame_aoe",
                    GrowOverTime = true,
                    GrowthTime = 0.4f,
                    StartLength = 0f,
                    EndLength = 96,
                    DamageSourceType = DamageSourceType.DamagingArea
                },
                SpellDuration = 2f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray
                    {
                        Fire = 10
                    },
                    BaseMaxDamage = new DamageTypesArray
                    {
                        Fire = 15
                    },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 99,
                    CanKnockback = false,
                    DamageVfx = DamageVfxType.Fire
                },
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    AttachProjectileToEntity = false,
                    IgnoreTerrain = false,
                    MinimumTimeBetweenHits = 0.6f,
                },
                ChainSpells = [(SpellEvent.OnEntityHit, "burning:0", Aura.Args.Target.Target)],
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // A Scripted spell whose Script is string.Empty. It plays the inventory equip sound.
            spells.Add(new()
            {
                Id = "item:bag-space-increase-lvl1",
                SpellTypeId = SpellType.Scripted,
                CastSoundEffect = "event:/interface/player inventory/ui_inventory_equip_general",
                SpellTypeArgs = new ScriptedSpellArgs
                {
                    Script = string.Empty
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        
        {
            // Runs the script named "player-reset-favours" and plays the drink sound. Script is
            // matched as a plain string, so the name must equal the registered script's key
            // exactly.
            spells.Add(new()
            {
                Id = "item:reset-favours",
                SpellTypeId = SpellType.Scripted,
                CastSoundEffect = Sfx.Effects.drink,
                SpellTypeArgs = new ScriptedSpellArgs
                {
                    Script = "player-reset-favours"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        
        {
            // Runs the "player-teleport-home" script. It is reached as the finishing spell of
            // "item:teleport_home:start" below.
            spells.Add(new()
            {
                Id = "item:teleport_home",
                SpellTypeId = SpellType.Scripted,
                CastSoundEffect = Sfx.Effects.cast_spell_cosmo,
                SpellTypeArgs = new ScriptedSpellArgs
                {
                    Script = "player-teleport-home"
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        
        {
            // A progress action requiring 180 progress, against 100 for eating, before it casts
            // "item:teleport_home". The coin-drop sound plays when the action starts. Its
            // in-progress text key comes from StringLookup.Dungeons.
            spells.Add(new()
            {
                Id = "item:teleport_home:start",
                SpellTypeId = SpellType.ActionInProgress,
                CastSoundEffect = Sfx.Effects.coin_drop,
                SpellTypeArgs = new ActionInProgressSpellArgs
                {
                    InProgressStringKey = StringLookup.Dungeons.Simple_DisplayName,
                    OnFinishedSpellCastId = "item:teleport_home",
                    RequiredProgress = 180
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // An instant heal of 20 that also applies "aura:item:phoenix_feather". InstantHeal is
            // set here, unlike the regeneration scroll, which sets it to 0.
            spells.Add(new()
            {
                Id = "item:phoenix_feather:protection",
                DisplayName = "Second Wind",
                SpellTypeId = SpellType.Heal,
                CastSoundEffect = Sfx.Effects.cast_spell_healing,
                SpellTypeArgs = new HealSpellArgs()
                {
                    InstantHeal = 20f,
                    ApplyAuraIds = ["aura:item:phoenix_feather"]
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        {
            // Starts rainy weather with Duration 1200 and Radius 1600. Its args type and weather
            // id are written with fully qualified names.
            spells.Add(new()
            {
                Id = "spell:start-weather",
                SpellTypeId = SpellType.Weather,
                SpellTypeArgs = new Shared.Combat.Spells.Parameters.WeatherSpellArgs()
                {
                    WeatherId = Shared.Constants.WeatherIds.Rainy,
                    Duration = 1200f,
                    Radius = 1600f
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
        
        {
            // An explosion of radius 32 dealing 22 to 24 Fire with AttackType.Siege, the only
            // Siege entry here. MaxTargets 9999 is the largest cap in this method. CanHit
            // EnemiesAndCaster lets it hit its caster, and SpellDuration is 5.
            spells.Add(new()
            {
                Id = "item:mechanicus_bow_siege",
                DisplayName = "Siege Bolt",
                SpellTypeId = SpellType.Explosion,
                CastSoundEffect = Sfx.Weapons.boulder_crash,
                SpellTypeArgs = new ExplosionSpellArgs
                {
                    Radius = 32f,
                    RelativeCastPosition = Vector3.Zero
                },
                SpellDuration = 5f,
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Fire = 22
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Fire = 24
                    },
                    DamageMultiplier = 1f,
                    AttackType = AttackType.Siege,
                    CanCrit = true,
                    MaxTargets = 9999,
                    CanKnockback = true,
                    BaseKnockback = 100f,
                    DamageVfx = DamageVfxType.Explosion,
                },
                ProjectileBaseArgs = new ProjectileBaseArgs()
                {
                    AttachProjectileToEntity = false,
                },
                CanHit = ProjectileHitFlags.EnemiesAndCaster
            });
        }
        
        {
            // Seven projectiles placed by OffsetsAnglesDeg pairs instead of AnglesDeg. The first
            // value steps 0, -3.4, -6.8, -10.2 outward, and the second steps by 1.96875 to
            // ±5.90625, mirrored about the centre pair (0,0) to form a V. Velocity is 64f*1.6f =
            // 102.4, the slowest projectile here, and SpellDuration is 42f / 15f = 2.8.
            spells.Add(new()
            {
                Id = "item:tectonic_scroll:arrow",
                DisplayName = "Gaze of the Cyclops",
                SpellTypeId = SpellType.MultipleProjectileAttack,
                ProjectileDisplayId = "cyclops_eye_projectile_yellow_small",
                CastSoundEffects = ["event:/creature/cyclops/cyclops_lazerballs_normal", Sfx.Effects.cast_fireball_massive],
                AttackSpellArgs = new AttackSpellArgs
                {
                    BaseMinDamage = new DamageTypesArray()
                    {
                        Fire = 14
                    },
                    BaseMaxDamage = new DamageTypesArray()
                    {
                        Fire = 18
                    },
                    AttackType = AttackType.Magic,
                    CanCrit = false,
                    MaxTargets = 1,
                    CanKnockback = false,
                    BaseKnockback = 60f,
                    DamageMultiplier = 1f
                },
                SpellDuration = 42f / 15f,
                ProjectileBaseArgs = new ProjectileBaseArgs
                {
                    IgnoreTerrain = false,
                },
                SpellTypeArgs = new MultipleProjectileSpellArgs
                {
                    ProjectileVelocity = 64f*1.6f,
                    ProjectileCollisionCircleRadius = 2.5f,
                    DirectionsAreRelativeToCasterDirection = true,
                    OffsetsAnglesDeg = [
                        (-10.200001f, -5.90625f),
                        (-6.8f, -3.9375f),
                        (-3.4f, -1.96875f),
                        (0, 0),
                        (-3.4f, 1.96875f),
                        (-6.8f, 3.9375f),
                        (-10.200001f, 5.90625f)
                    ]
                },
                CanHit = ProjectileHitFlags.NoSharedFaction
            });
        }
    }
}
