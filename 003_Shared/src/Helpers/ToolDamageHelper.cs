/*
 * Adjusts damage against resources on a DamageResult, according to the attack type and whether the
 * attacker carries the needed tool. Only Vitals damage is touched. Melee-like hits with the tool
 * deal tool power times skill and attack-type factors, hits without it deal 0 or 1, and other
 * attacks can be blocked when melee is required. The helpers look up tool power stats, find the
 * first equipped item of a type, and turn a weapon's swing speed into a timer that scales melee
 * damage.
 */
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Items;
using Shared.Models.Skill;
using Shared.Models.Stats;

namespace Shared.Helpers;

public static class ToolDamageHelper
{
    public const float UnarmedSwingTimer = 0.6f;

    public static ToolDamageResult HandleResourceDamage(
        EquipmentType toolType,
        EntityWrapper? damagedEntity,
        EntityWrapper? damagingEntity,
        EntityStats? entityStats,
        ItemInstanceModel[]? inventory,
        DamageResult damageResult,
        bool requireToolForMelee,
        bool requireMelee,
        float multiplier,
        CharacterSkill? skillsCharacterSkill = null)
    {
        if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Vitals)
        {
            return new ToolDamageResult { Outcome = ToolDamageResult.ToolDamageOutcome.Ok};
        }

        var result = new ToolDamageResult();

        // Hits of 100 or more total damage are never blocked for not being melee.
        if (damageResult.TotalDamageTaken >= 100f)
        {
            requireMelee = false;
        }

        AttackType attackType = damageResult.DamageInfo.AttackType;
        bool isMelee = attackType.HasFlag(AttackType.Melee);
        bool isThrow = attackType.HasFlag(AttackType.Throwing);
        bool isMagic = attackType.HasFlags(AttackType.Magic);
        // Ranged, throwing and magic hits from a non-null attacker take the melee path, so the
        // throw branch below only runs when damagingEntity is null.
        if (!isMelee && (attackType.HasFlags(AttackType.Range) || isThrow || isMagic) &&
            damagingEntity != null)
        {
            // allow bows on stuff if attacker is EntityWrapper, for players
            isMelee = true;
        }

        if (isMelee)
        {
            if (inventory == null)
            {
                return result; // ok
            }

            if (GetItemFromEquipmentType(inventory, toolType) == null)
            {
                result.Outcome = ToolDamageResult.ToolDamageOutcome.MissingTool;
                if (requireToolForMelee)
                {
                    damageResult.TotalDamageTaken = 0;
                    damageResult.HitInfo.Critical = false;
                }
                else
                {
                    damageResult.TotalDamageTaken = 1;
                    damageResult.HitInfo.Critical = false;
                }

                return result;
            }

            // Example: AxePower 10 and skill CurrentValue 0.2 give 12; a magic hit then deals 8.4
            // and a throw 6, before the multiplier.
            float damage = GetToolDamage(toolType, entityStats) * (skillsCharacterSkill == null ? 1f : 1f + skillsCharacterSkill.CurrentValue);
            if (isMagic)
            {
                damage *= 0.7f;
            }
            else if (isThrow)
            {
                damage *= 0.5f;
            }
            else
            {
                ItemInstanceModel? item = GetItemFromEquipmentType(inventory, EquipmentType.Weapon);
                float swingTimer = UnarmedSwingTimer;
                WeaponStats? weaponStats = item?.Data.Equippable?.WeaponStats;
                if (weaponStats != null)
                {
                    // Example: a Sword with SwingTimer 0.5 scales to about 0.667, then 0.833 after
                    // the 1.25 factor; without a weapon the timer stays 0.6, and the stats may
                    // still change either value.
                    swingTimer = GetSwingSpeedScaling(weaponStats.Class.Type, weaponStats.SwingTimer);
                    swingTimer *= 1.25f;
                }

                if (entityStats != null)
                {
                    swingTimer = entityStats.Value.GetCalculatedWeaponCooldownTimer(swingTimer);
                }

                damage *= swingTimer;
            }

            // Crit and the damage VFX modifier are cleared, so the tool value is used as it is.
            damageResult.TotalDamageTaken = damage * multiplier;
            damageResult.HitInfo.Critical = false;
            damageResult.DamageVfx.Modifier = DamageVfxModifier.None;
            result.Outcome = ToolDamageResult.ToolDamageOutcome.UsedTool;
        }
        else if (isThrow)
        {
            if (inventory == null)
            {
                return result; // ok
            }

            if (GetItemFromEquipmentType(inventory, toolType) == null)
            {
                result.Outcome = ToolDamageResult.ToolDamageOutcome.MissingTool;
                if (requireToolForMelee)
                {
                    damageResult.TotalDamageTaken = 0;
                    damageResult.HitInfo.Critical = false;
                }
                else
                {
                    damageResult.TotalDamageTaken = 1;
                    damageResult.HitInfo.Critical = false;
                }

                return result;
            }

            float damage = GetToolDamage(toolType, entityStats) * (skillsCharacterSkill == null ? 1f : 1f + skillsCharacterSkill.CurrentValue);
            damage *= 0.5f;
            damageResult.TotalDamageTaken = damage * multiplier;
            damageResult.HitInfo.Critical = false;
            damageResult.DamageVfx.Modifier = DamageVfxModifier.None;
            result.Outcome = ToolDamageResult.ToolDamageOutcome.Ok;
        }
        else
        {
            if (isMagic)
            {
                return result; // ok
            }

            // Any other non-magic attack deals nothing when melee is required, unless the
            // 100-damage rule above cleared requireMelee.
            if (requireMelee)
            {
                result.Outcome = ToolDamageResult.ToolDamageOutcome.BlockedAttackType;
                damageResult.TotalDamageTaken = 0;
                damageResult.HitInfo.Critical = false;
                damageResult.DamageVfx.Modifier = DamageVfxModifier.Small;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns 0 when stats are missing, so all tool-path damage is then 0; only LumberAxe and
    /// Pickaxe are mapped, and any other tool type throws.
    /// </summary>
    public static float GetToolDamage(EquipmentType toolType, EntityStats? entityStats)
    {
        if (entityStats == null)
        {
            return 0;
        }

        EntityStats stats = entityStats.Value;
        return toolType switch
        {
            EquipmentType.LumberAxe => stats.Get("AxePower"),
            EquipmentType.Pickaxe => stats.Get("PickaxePower"),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Returns the first slot, in array order, whose equippable type matches; null slots and items
    /// without Equippable are skipped.
    /// </summary>
    public static ItemInstanceModel? GetItemFromEquipmentType(ItemInstanceModel?[] slots, EquipmentType type)
    {
        foreach (ItemInstanceModel? slot in slots)
        {
            if (slot != null && slot.Data.Equippable != null && slot.Data.Equippable.EquipmentType == type)
            {
                return slot;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the reciprocal of the per-type factor, giving a timer: Undefined and Unarmed give
    /// 0.6, Javelin and Quiver give 2, and SpellTome gives 1 / swingSpeed. A Sword with swingSpeed
    /// 0 gives 0, because its factor becomes infinite. Unlisted types throw.
    /// </summary>
    public static float GetSwingSpeedScaling(WeaponTypeEnum weaponType, float swingSpeed)
    {
        float scaling = weaponType switch
        {
            WeaponTypeEnum.Undefined => 1/0.6f,
            WeaponTypeEnum.Sword => 3f / (4f * swingSpeed),
            WeaponTypeEnum.Spear => 1f / (0.7f / 6f + swingSpeed / 2f + 0.05f),
            WeaponTypeEnum.Crossbow => 1f / (swingSpeed * 2f),
            WeaponTypeEnum.Shield => 1f,
            WeaponTypeEnum.Arrow => 1f,
            WeaponTypeEnum.SpellTome => swingSpeed,
            WeaponTypeEnum.Dagger => 2f / (swingSpeed * 2.5f + 2f / 60f),
            WeaponTypeEnum.Sledgehammer => 1f / (swingSpeed * 2f),
            WeaponTypeEnum.Bow => (1f / (swingSpeed / 3f + 0.05f)) * 0.75f,
            WeaponTypeEnum.Unarmed => 1/0.6f,
            WeaponTypeEnum.GrapplingHook => 1f,
            WeaponTypeEnum.Javelin => 0.5f,
            WeaponTypeEnum.Quiver => 0.5f,
            _ => throw new ArgumentOutOfRangeException(nameof(weaponType), weaponType, null)
        };

        return 1f / scaling;
  
    }
}
