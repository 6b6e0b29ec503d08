/*
 * Adds the general-purpose entity auras (bleed, slows, burning, poison, paranoia, stuns, petrify
 * and a spear armor reduction) to a list the caller supplies. Each EntityAuraInfo pairs its type,
 * display, status and instance identifiers with a GetStateArgs factory that builds the aura's
 * arguments from a context when called. Some factories return fixed values. Others read the owner
 * entity from the context and ask its SpellBridge for weapon damage, magic scaling or equipped
 * weapons, with fallback arguments when there is no owner. Entries are only appended, and nothing
 * checks the list for existing Ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Entities;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Models.Stats;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends in a fixed order and does not clear the list, so calling it twice adds every entry
    /// again.
    /// </summary>
    public static void SetupGeneralEntityAuras(List<EntityAuraInfo> auras)
    {
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:deep_wounds", GetStateArgs = context =>
            {
                // Assigned only on the branch that goes on to the weapon lookup. The no-owner
                // branch returns first, which satisfies definite assignment.
                Guid entityId;

                if (context.OwnerEntityId != null)
                {
                    entityId = context.OwnerEntityId.Value;
                }
                else
                {
                    // Without an owner there is no weapon to read, so the bleed keeps its normal
                    // one-second ticks over five seconds but carries a freshly constructed
                    // DamageTypesArray instead of weapon-derived damage.
                    return new DamageOverTimeAuraArgs
                    {
                        TimeBetweenTicks = 1f,
                        DamageVfxType = DamageVfxType.Default,
                        DamagePerTick = new DamageTypesArray(),
                        Duration = 5f
                    };
                }

                // Get base damage from sword
                var baseDamage = context.SpellBridge.GetWeaponTypeBaseDamage(
                    entityId,
                    WeaponTypeEnum.Sword,
                    scale: 1f, attackType: AttackType.Melee,
                    attackTypeBonusScale: WeaponScalingHelper.GetAttackBonusScaleForType(WeaponTypeEnum.Sword));

                // A null lookup gets a different fallback from the no-owner case: zero duration,
                // zero tick interval and null DamagePerTick, rather than a five-second aura.
                if (baseDamage == null)
                {
                    return new DamageOverTimeAuraArgs
                    {
                        Duration = 0f,
                        TimeBetweenTicks = 0f,
                        DamagePerTick = null,
                        DamageVfxType = DamageVfxType.Default
                    };
                }

                // Scale's return value is unused, so this relies on it changing baseDamage in
                // place. Scaling happens before the conversion so the true damage is already
                // reduced. At a fifth of base damage per one-second tick for five seconds, the
                // bleed adds up to about one full sword hit.
                baseDamage.Scale(0.2f);
                baseDamage.MoveAllDamageToTrueDamage();

                return new DamageOverTimeAuraArgs
                {
                    TimeBetweenTicks = 1f,
                    DamageVfxType = DamageVfxType.Default,
                    DamagePerTick = baseDamage,
                    Duration = 5f
                };
            },
            InstanceTypeId = "deep_wounds",
            AuraTypeId = "auratype:damage_over_time",
            AuraDisplayId = "aura_display_deep_wounds",
            AuraStatusTypeId = "status:bleed",
            IsBuff = false
        });

        // Halves movement speed for three seconds. It shares InstanceTypeId "bow_slow" with
        // "aura:general:slowed" below.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:bow_slow", GetStateArgs = context => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                    { { nameof(EntityStats.MovementSpeed), new StatModificationData { Multiplier = -0.5f } } },
                Duration = 3f
            },
            InstanceTypeId = "bow_slow", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:slow",
            IsBuff = false
        });

        // Uses the same "fire" instance, display and status as "aura:general:burning". It differs
        // only in strength and length: 5 fire per second for 2 seconds against 2 per second for 5
        // seconds.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:fast_burning", GetStateArgs = context =>
            {
                // Base of 5 fire per tick. ScaleDamageWithMagicStats's result is unused, so the
                // array is expected to be modified in place. Without an owner the raw 5 is kept.
                var damage = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 5,
                    nature: 0, shadow: 0, holy: 0);

                if (context.OwnerEntityId is { } entityId)
                {
                    context.SpellBridge.ScaleDamageWithMagicStats(entityId, damage, AttackType.Magic, 0.25f);
                }

                return new DamageOverTimeAuraArgs
                {
                    DamageVfxType = DamageVfxType.Incinerating,
                    DamagePerTick = damage,
                    TimeBetweenTicks = 1,
                    Duration = 2f
                };
            },
            AuraDisplayId = "aura_display_burning",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "fire",
            AuraStatusTypeId = "status:burning",
            IsBuff = false
        });

        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:burning", GetStateArgs = context =>
            {
                // Same owner-based magic scaling at 0.25 as fast burning, starting from 2 fire
                // instead of 5.
                var damage = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 2,
                    nature: 0, shadow: 0, holy: 0);

                if (context.OwnerEntityId is { } entityId)
                {
                    context.SpellBridge.ScaleDamageWithMagicStats(entityId, damage, AttackType.Magic, 0.25f);
                }

                return new DamageOverTimeAuraArgs
                {
                    DamageVfxType = DamageVfxType.Incinerating,
                    DamagePerTick = damage,
                    TimeBetweenTicks = 1,
                    Duration = 5f
                };
            },
            AuraDisplayId = "aura_display_burning",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "fire",
            AuraStatusTypeId = "status:burning",
            IsBuff = false
        });

        // Stronger slow (multiplier -0.6) under the same "bow_slow" instance type and status as
        // the bow slow.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:slowed", GetStateArgs = context => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                    { { nameof(EntityStats.MovementSpeed), new StatModificationData { Multiplier = -0.6f } } },
                Duration = 3f
            },
            InstanceTypeId = "bow_slow", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:slow",
            IsBuff = false
        });

        // The four poison tiers share instance "poison", display and status, and ignore the
        // context. Their damage is never scaled by stats. Faint deals 1 nature every 2 seconds for
        // 8 seconds.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:faint_poisoned", GetStateArgs = context => new DamageOverTimeAuraArgs
            {
                DamageVfxType = DamageVfxType.Enchanting,
                DamagePerTick = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 0,
                    nature: 1, shadow: 0, holy: 0),
                TimeBetweenTicks = 2,
                Duration = 8f
            },
            AuraDisplayId = "aura_display_poisoned",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "poison",
            AuraStatusTypeId = "status:poisoned",
            IsBuff = false
        });

        // Weak poison deals 1 nature every 1.5 seconds for 12 seconds, the longest of the poison
        // tiers.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:weak_poisoned", GetStateArgs = context => new DamageOverTimeAuraArgs
            {
                DamageVfxType = DamageVfxType.Enchanting,
                DamagePerTick = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 0,
                    nature: 1, shadow: 0, holy: 0),
                TimeBetweenTicks = 1.5f,
                Duration = 12f
            },
            AuraDisplayId = "aura_display_poisoned",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "poison",
            AuraStatusTypeId = "status:poisoned",
            IsBuff = false
        });

        // Poisoned deals 1 nature every second for 10 seconds.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:poisoned", GetStateArgs = context => new DamageOverTimeAuraArgs
            {
                DamageVfxType = DamageVfxType.Enchanting,
                DamagePerTick = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 0,
                    nature: 1, shadow: 0, holy: 0),
                TimeBetweenTicks = 1,
                Duration = 10f
            },
            AuraDisplayId = "aura_display_poisoned",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "poison",
            AuraStatusTypeId = "status:poisoned",
            IsBuff = false
        });

        // Strong poison doubles the per-tick nature damage to 2, every second for 8 seconds.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:strong_poisoned", GetStateArgs = context => new DamageOverTimeAuraArgs
            {
                DamageVfxType = DamageVfxType.Enchanting,
                DamagePerTick = new DamageTypesArray(bludgeoning: 0, piercing: 0, slashing: 0, arctic: 0, fire: 0,
                    nature: 2, shadow: 0, holy: 0),
                TimeBetweenTicks = 1,
                Duration = 8f
            },
            AuraDisplayId = "aura_display_poisoned",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "poison",
            AuraStatusTypeId = "status:poisoned",
            IsBuff = false
        });

        // Applies a Multiplier of -999 to LightSource for five seconds, far outside the fractional
        // multipliers used by the slows.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:paranoia", GetStateArgs = context => new StatsChangeAuraArgs
            {
                Duration = 5f,
                StatsToAdd = new Dictionary<string, StatModificationData>
                    { { nameof(EntityStats.LightSource), new StatModificationData { Multiplier = -999 } } }
            },
            AuraDisplayId = "aura_display_paranoia", AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "paranoia",
            AuraStatusTypeId = "status:other_aura_type", IsBuff = false
        });

        // Standard two-second stun under status "status:stun".
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:stunned", GetStateArgs = context => new StunAuraArgs
            {
                Duration = 2f
            },
            AuraDisplayId = "aura_display_stunned", AuraTypeId = "auratype:stun", InstanceTypeId = "stun",
            AuraStatusTypeId = "status:stun", IsBuff = false
        });

        // Same instance and display as the standard stun, but it ignores resistances, plays no VFX
        // and reports "status:system", so it can be told apart from a normal stun.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:system_stunned", GetStateArgs = context => new StunAuraArgs
            {
                Duration = 2f, IgnoreResistances = true, PlayVfx = false
            },
            AuraDisplayId = "aura_display_stunned", AuraTypeId = "auratype:stun", InstanceTypeId = "stun",
            AuraStatusTypeId = "status:system", IsBuff = false
        });

        // Three-second petrify with its own aura type, instance and status.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:general:petrified", GetStateArgs = context => new PetrifiedAuraArgs
            {
                Duration = 3f
            },
            AuraDisplayId = "aura_display_petrified", AuraTypeId = "auratype:petrified",
            InstanceTypeId = "petrified", AuraStatusTypeId = "status:petrified", IsBuff = false
        });

        // The only entry here with the "aura:favour" prefix. Its factory depends on what the owner
        // has equipped at the moment it is called.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:spear_armor_penetration", GetStateArgs = context =>
            {
                // The pattern binds entityId only when OwnerEntityId has a value. Short-circuiting
                // means HasWeaponEquipped is never called for an owner-less context.
                if (context.OwnerEntityId is not { } entityId ||
                    !context.SpellBridge.HasWeaponEquipped(entityId, WeaponTypeEnum.Spear))
                {
                    // No owner or no spear gives an empty stat dictionary with zero duration
                    // instead of null, so consumers still get a usable StatsChangeAuraArgs.
                    return new StatsChangeAuraArgs
                    {
                        StatsToAdd = new Dictionary<string, StatModificationData>(),
                        Duration = 0
                    };
                }

                // With a spear equipped, applies a -1 Multiplier to Armor for ten seconds.
                return new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                        { { nameof(EntityStats.Armor), new StatModificationData { Multiplier = -1f } } },
                    Duration = 10
                };
            },
            InstanceTypeId = "spear_armor_penetration",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_spear_armor_penetration",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = false
        });
    }
}
