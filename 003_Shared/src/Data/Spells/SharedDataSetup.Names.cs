/*
 * Creature spell records are appended to the list the caller passes in. The first two groups give
 * a shared set of ids the same spell type and arguments, and each goes through NpcAttack for its
 * damage, knockback and targeting. The shockwave goes through NpcAttack too, while the skull
 * summon is built by hand. The nested classes below only hold string constants: the spell type ids
 * stored in SpellTypeId, sound event paths, string keys, display ids and some spell ids.
 * SharedConstants.Meters turns a count of tiles into world units.
 */
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Spells;

namespace Shared.Data.Spells;

/// <summary>
/// The names that the spell tables of this class use for spell types, sounds, strings, displays
/// and sizes.
/// </summary>
public partial class SharedDataSetup
{
    /// <summary>
    /// The spells of the creatures that the server's controllers cast by the ids their parameters
    /// default to: a hit within a tile of where the creature strikes (as the bosses' pecks and
    /// slams are), a bolt at its target, the blastwave along the ground, and the skull summoned.
    /// </summary>
    public static void SetupNpcSpells(List<SpellDataModel> spells)
    {
        // Every id in this array gets an identical record, so adding an id here gives that
        // creature the same one-tile hit.
        foreach (var id in new[]
                 {
                     "zombie_sword_attack:0", "centurion_attack:0", "satyr_brute_punch:0", "satyr_bandit_first_slash_attack:0",
                     "satyr_bandit_second_slash_attack:0", "bone_crab_normal_attack:0", "bone_crab_sneak_attack:0", "snake_bite:0", "magus_venus_enrage",
                 })
        {
            // A RelativeCastPosition of zero centres the explosion on the cast point, and
            // Meters(1) sets its radius to exactly SharedGlobals.TileSize; Meters(2) would double
            // it.
            spells.Add(NpcAttack(id, SpellType.Explosion, new ExplosionSpellArgs { Radius = SharedConstants.Meters(1), RelativeCastPosition = Vector3.Zero }, AttackType.Melee));
        }

        // These bolts share one projectile setup and are tagged Magic rather than Melee, but they
        // keep NpcAttack's bash damage range.
        foreach (var id in new[] { "magus_venus_normal_attack:0", "magus_diana_normal_attack:0", "magus_diana_special_attack:0", "orcus_normal_attack:0", "magus_mars_normal_attack:0" })
        {
            // The projectile starts offset by Vector3.UnitZ, one unit along Z, and moves at 160
            // with a collision circle of radius SmallProjectileRadius (4).
            spells.Add(NpcAttack(id, SpellType.SingleProjectileAttack, new SingleProjectileSpellArgs { RelativeCastPosition = Vector3.UnitZ, ProjectileVelocity = 160f, ProjectileCollisionCircleRadius = SmallProjectileRadius }, AttackType.Magic));
        }

        // TimeBetweenTicks is 0.1 s, so ten tick intervals fit in the one-second SpellDuration
        // that NpcAttack sets.
        spells.Add(NpcAttack("magus_mars_blastwave:0", SpellType.LinearShockwave, new LinearShockwaveSpellArgs { TimeBetweenTicks = .1f }, AttackType.Magic));
        // NpcAttack is not used here, so this record has no AttackSpellArgs, hits nothing (CanHit
        // None) and lasts 5 s instead of 1.
        spells.Add(new SpellDataModel
        {
            Id = "summon_skull:0",
            SpellTypeId = SpellType.SummonCreature,
            CastSoundEffect = Sfx.Effects.cast_spell_summon,
            SpellTypeArgs = new SummonCreatureSpellArgs { SpawnBaseId = EntityIds.JumpingSkull },
            SpellDuration = 5f,
            CanHit = ProjectileHitFlags.None,
        });
    }

    /// <summary>
    /// All creature attacks share this template: only the id, type, type arguments and attack type
    /// vary, so a change to damage, knockback or CanHit here reaches every one of them. Base damage
    /// is bash only, from 4 to 6, with a multiplier of 1, one target at most and a base knockback
    /// of 60.
    /// </summary>
    private static SpellDataModel NpcAttack(string id, string spellTypeId, object spellTypeArgs, AttackType attackType) => new()
    {
        Id = id,
        SpellTypeId = spellTypeId,
        SpellTypeArgs = spellTypeArgs,
        SpellDuration = 1f,
        AttackSpellArgs = new AttackSpellArgs
        {
            BaseMinDamage = new DamageTypesArray { Bash = 4 },
            BaseMaxDamage = new DamageTypesArray { Bash = 6 },
            DamageMultiplier = 1f,
            AttackType = attackType,
            MaxTargets = 1,
            CanKnockback = true,
            BaseKnockback = 60f,
        },
        ProjectileBaseArgs = new ProjectileBaseArgs { AttachProjectileToEntity = false },
        CanHit = ProjectileHitFlags.NoSharedFaction,
    };

    /// <summary>
    /// Each constant is a spell type id stored in SpellTypeId; the tables keep these strings, so
    /// the values must stay unique.
    /// </summary>
    private abstract class SpellType
    {
        public const string ActionInProgress = "spelltype:action_in_progress";
        public const string AreaOfEffect = "spelltype:area_of_effect";
        public const string ConeAttack = "spelltype:cone_attack";
        public const string Explosion = "spelltype:explosion";
        public const string Heal = "spelltype:heal";
        public const string Hook = "spelltype:hook";
        public const string InstantSingleTarget = "spelltype:instant_single_target";
        public const string LineAttack = "spelltype:line_attack";
        public const string LineGrappleHook = "spelltype:line_grapple_hook";
        public const string LinearShockwave = "spelltype:linear_shockwave";
        public const string MassHeal = "spelltype:mass_heal";
        public const string MultipleProjectileAttack = "spelltype:multiple_projectile_attack";
        public const string Scripted = "spelltype:scripted";
        public const string SingleProjectileAttack = "spelltype:single_projectile_attack";
        public const string SummonCreature = "spelltype:summon_creature";
        public const string Weather = "spelltype:weather";
    }

    /// <summary>
    /// Because it derives from SpellType, the same constants can also be reached as SpellTypes.X.
    /// </summary>
    private abstract class SpellTypes : SpellType;

    private static class SharedConstants
    {
        /// <summary>
        /// This mirrors SharedGlobals.TileSize, so Meters always follows the shared tile size.
        /// </summary>
        public const int TILE_SIZE = SharedGlobals.TileSize;

        /// <summary>
        /// A meter is one tile.
        /// </summary>
        public static float Meters(float meters) => meters * TILE_SIZE;
    }

    /// <summary>
    /// This radius is used by the creature bolts above.
    /// </summary>
    private const float SmallProjectileRadius = 4f;
    private const float TubeProjectileRadius = 6f;

    /// <summary>
    /// Sound event paths, grouped as spell and item effects and weapon hits.
    /// </summary>
    private static class Sfx
    {
        public static class Effects
        {
            public const string cast_fireball = "event:/spells/cast_fireball";
            public const string cast_fireball_massive = "event:/spells/cast_fireball_massive";
            public const string cast_spell_cosmo = "event:/spells/cast_spell_cosmo";
            public const string cast_spell_healing = "event:/spells/cast_spell_healing";
            public const string cast_spell_lightning = "event:/spells/cast_spell_lightning";
            public const string cast_spell_stone = "event:/spells/cast_spell_stone";
            public const string cast_spell_summon = "event:/spells/cast_spell_summon";
            public const string coin_drop = "event:/items/coin_drop";
            public const string drink = "event:/items/drink";
            public const string eat = "event:/items/eat";
        }

        public static class Weapons
        {
            public const string blunt_hit_stone = "event:/hits/weapons/blunt/blunt_hit_stone";
            public const string boulder_crash = "event:/hits/explosive/boulder_crash";
        }
    }

    private static class AudioIds
    {
        public static class Spell
        {
            public const string ExplosiveBomb = "event:/hits/explosive/bombs";
            /// <summary>
            /// This reuses the Sfx constant, so both names always give the same event path.
            /// </summary>
            public const string CastFireballMassive = Sfx.Effects.cast_fireball_massive;
        }

        public static class Creature
        {
            public static class Phoenix
            {
                public const string BossSlamSwoop = "event:/creature/Phoenix/boss_phoenix_slam_swoop";
            }
        }
    }

    /// <summary>
    /// These are lookup keys, not display text.
    /// </summary>
    private static class StringLookup
    {
        public static class Spells
        {
            public const string Eating = "Spell_Eating";
        }

        public static class Dungeons
        {
            public const string Simple_DisplayName = "Dungeons_Simple_DisplayName";
        }
    }

    private static class DisplayId
    {
        public const string NoVfx = "no_vfx";
        public const string AreaOfEffectFire = "aoe_fire";
    }

    /// <summary>
    /// These are plain spell id strings for the phoenix boss, kept here so the tables do not repeat
    /// the literals.
    /// </summary>
    private static class non_player_spell_ids
    {
        public const string phoenixboss_meteorstrike = "phoenixboss_meteorstrike";
        public const string phoenixboss_eggsplosion = "phoenixboss_eggsplosion";
    }
}
