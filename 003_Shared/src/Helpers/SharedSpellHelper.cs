/*
 * Builds the data a spell cast carries: damage ranges, crit, knockback and a mask of optional
 * spell components. CreateSpellArgs looks a spell up by id, builds args for each chained spell
 * recursively, then snapshots the caster's stats through CreateSnapshotData. CreateSpellData turns
 * a snapshot and a target limit into a SpellData whose mask says which optional parts are filled.
 * GetDamage is a separate path that passes copies of the base damage to the shared combat handler.
 */
using Shared.Combat;
using Shared.Combat.Projectiles.Models;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Spells;
using Shared.Data;
using DorleZa.Shared.Helpers;
using Shared.Aura.Args;

namespace Shared.Helpers;

public static class SharedSpellHelper
{
    public static (DamageTypesArray minDamage, DamageTypesArray maxDamage) GetDamage
    (
        DamageTypesArray baseMinDamage,
        DamageTypesArray baseMaxDamage,
        EntityWrapper castingEntity, 
        string skillId,
        float damageMultiplier = 1.0f
    )
    {
        // The clones are passed to the handler as both the source arrays and the destination
        // arrays.
        var minDamage = baseMinDamage.Clone();
        var maxDamage = baseMaxDamage.Clone();

        // With no caster, the skill id is dropped as well, and null is passed for both.
        if (castingEntity is null)
        {
            SharedCombatHandler.CalculateMinMaxDamageArrays
            (
                minDamage, 
                maxDamage,
                damageMultiplier,
                null,
                null, 
                minDamage, 
                maxDamage
            );
            
            return (minDamage, maxDamage);
        }
        
        SharedCombatHandler.CalculateMinMaxDamageArrays
        (
            minDamage, 
            maxDamage,
            damageMultiplier,
            skillId,
            castingEntity, 
            minDamage, 
            maxDamage
        );
        
        return (minDamage, maxDamage);
    }
    
    /// <summary>
    /// Gets the damage, critical multiplier and chance.
    /// </summary>
    public static SpellSnapshotData CreateSnapshotData(AttackSpellArgs? args, EntityWrapper? entity)
    {
        // With no attack args, the snapshot has null damage arrays and zero crit chance, crit
        // multiplier and knockback.
        if (args is null)
        {
            return new SpellSnapshotData()
            {
                MinDamage = null,
                MaxDamage = null,
                Knockback = 0.0f,
                CritChance = 0.0f,
                DamageVfx = default,
                CritMultiplier = 0f
            };
        }
        
        var minDamage = args.BaseMinDamage.Clone();
        var maxDamage = args.BaseMaxDamage.Clone();
        // Stats are skipped when there is no entity, the entity lacks the Stats component, or the
        // args ask to skip them. Every later entity! access is guarded by this flag.
        var skipStats = entity == null || !entity.Mask.HasFlags(Component.Stats) || args.SkipEntityStats;
        
        if (!skipStats)
        {
            entity!.Stats.GetCalculatedDamageTypesArray(minDamage, args.AttackType, args.AttackTypeBonusScale);
            entity!.Stats.GetCalculatedDamageTypesArray(maxDamage, args.AttackType, args.AttackTypeBonusScale);
            
            if (!string.IsNullOrEmpty(args.SkillTypeBonusDamage))
            {
                // The skill bonus is added to 1, so a bridge multiplier of 0.25 scales both arrays
                // by 1.25.
                minDamage.Scale(1.0f + entity!.System.Bridge.GetSkillDamageMultiplier(entity!, args.SkillTypeBonusDamage));
                maxDamage.Scale(1.0f + entity!.System.Bridge.GetSkillDamageMultiplier(entity!, args.SkillTypeBonusDamage));
            }
        }

        // The args multiplier is applied after any stat scaling, and it is applied even when stats
        // are skipped.
        minDamage.Scale(args.DamageMultiplier);
        maxDamage.Scale(args.DamageMultiplier);
        
        // Without stats, the crit multiplier falls back to 2.0, crit chance is 0, and knockback
        // stays at its base value. With stats, base knockback 3 and a Knockback stat of 1.5 give
        // 4.5. The vfx type defaults to the largest damage type in maxDamage.
        return new SpellSnapshotData()
        {
            CritMultiplier = skipStats ? 2.0f : entity!.Stats.Get("CritDamage"),
            MinDamage = minDamage,
            MaxDamage = maxDamage,
            CritChance = (args.CanCrit && !skipStats) ? entity!.Stats.Get("CritChance") : 0.0f,
            Knockback = args.CanKnockback ? args.BaseKnockback * (skipStats ? 1.0f : entity!.Stats.Get("Knockback")) : 0.0f,
            StunPower = args.StunPower,
            DamageVfx = new DamageVfx()
            {
                Type = args.DamageVfx ?? maxDamage.GetVfxTypeByBiggestDamage(),
                Modifier = args.DamageVfxModifier
            },
            AttackType = args.AttackType,
            ArmorPiercing = args.ArmorPiercing
        };
    }
    
    /// <summary>
    /// Returns null with a warning when the id is unknown or when the override's runtime type
    /// differs from the spell's own SpellTypeArgs type. A null override always passes.
    /// </summary>
    private static SpellDataModel? GetSpellAndSanityCheck(string spellId, object? overrideSpellTypeArgs)
    {
        var spellEntry = SpellDataBase.GetSpellOrNull(spellId);
        
        if (spellEntry is null)
        {
            WarningHelper.Warning("SharedSpellHelper: Could not find spell with ID " + spellId);
            return null;
        }
        
        if (overrideSpellTypeArgs is not null && overrideSpellTypeArgs.GetType() != spellEntry.SpellTypeArgs.GetType())
        {
            WarningHelper.Warning($"{nameof(SharedSpellHelper)}: Override arguments are not compatible with the cast spell. Got {overrideSpellTypeArgs.GetType()}, expected {spellEntry.SpellTypeArgs.GetType()}");
            return null;
        }
        
        return spellEntry;
    }
    
    public static CastSpellArgs? CreateSpellArgs
    (
        string spellId,
        object? overrideSpellTypeArgs,
        AttackSpellArgs? overrideAttackSpellArgs,
        EntityWrapper? castingEntity,
        ref ushort nextCastId
    )
    {
        var spell = GetSpellAndSanityCheck(spellId, overrideSpellTypeArgs);
        
        if (spell is null)
        {
            return null;
        }
        
        // Chained spells are built first, recursively, without overrides, so they take cast ids
        // before the parent. With two chains and nextCastId at 5, the chains get 5 and 6 and the
        // parent gets 7. If any chain fails, the whole call returns null.
        var spellChainList = new List<(SpellEvent, CastSpellArgs, Target)>();
        
        if (spell.ChainSpells is not null)
        {
            foreach (var chain in spell.ChainSpells)
            {
                var spellChain = CreateSpellArgs(chain.Item2, null, null, castingEntity, ref nextCastId);
                
                if (spellChain is null)
                {
                    return null;
                }
                
                spellChainList.Add((chain.Item1, spellChain, chain.Item3));
            }
        }

        var spellArgs = new CastSpellArgs()
        {
            CastId = nextCastId++,
            SpellId = spell.Id,
            SpellChains = spellChainList.ToArray(),
            SnapShotData = CreateSnapshotData(overrideAttackSpellArgs ?? spell.AttackSpellArgs, castingEntity)
        };
        
        return spellArgs;
    }
    
    /// <summary>
    /// Knockback above zero only sets its mask flag. Backstab above zero also adds its data.
    /// Piercing is added only when more than one target is allowed: maxTargets 3 gives Count 3,
    /// while 1 adds nothing.
    /// </summary>
    public static SpellData CreateSpellData
    (
        SpellSnapshotData snapShotData,
        int maxTargets
    )
    {
        var spellData = new SpellData();

        if (snapShotData.Knockback > 0.0f)
        {
            spellData.Mask |= SpellComponents.Knockback;
        }
        
        if (snapShotData.BackstabMultiplier > 0.0f)
        {
            spellData.Mask |= SpellComponents.Backstab;
            spellData.Backstab = new Backstab()
            {
                DamageMultiplier = snapShotData.BackstabMultiplier
            };
        }
        
        if (maxTargets > 1)
        {
            spellData.Mask |= SpellComponents.Piercing;
            spellData.Piercing = new Piercing()
            {
                Count = maxTargets
            };
        }

        return spellData;
    }
}

/// <summary>
/// Holds one cast's payload. Each SpellChains entry nests another CastSpellArgs, paired with the
/// SpellEvent and Target from the spell's chain entry, which forms the tree that CreateSpellArgs
/// builds.
/// </summary>
public class CastSpellArgs
{
    public required ushort CastId;
    public required SpellSnapshotData SnapShotData;
    public required string SpellId;
    public required (SpellEvent Event, CastSpellArgs Args, Target Target)[] SpellChains;
}
