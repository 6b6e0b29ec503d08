using System;
using System.Buffers;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Auras;
using Shared.Models.Spells;
using Shared.Models.Stats;

namespace Shared.Combat;

/// <summary>
/// Shared combat rules run on both client and server, so any randomness or side effect here happens
/// on whichever side calls it.
/// </summary>
public static class SharedCombatHandler
{
    public static readonly float StandardKnockbackDuration = 0.25f;
    
    /// <summary>
    /// Calculates the knockback resistance based on the power and resistance percentage.
    /// </summary>
    /// <param name="victim">The entity that is potentially receiving knockback.</param>
    /// <param name="power">The power of the knockback.</param>
    /// <returns>The total knockback and the resistance ercentage tuple.</returns>
    public static (float, float) CalculateKnockbackResist(EntityWrapper victim, float power)
    {
        float knockbackResistPercentage;
        
        if (victim.Mask.HasFlags(Component.Stats))
        {
            var entityStats = victim.Stats;

            var knockbackResistance = entityStats.Get(nameof(EntityStats.KnockbackResistance));

            // Resistance of 1 or more cancels the knockback entirely. Negative resistance
            // amplifies it, e.g. -0.5 turns power 10 into 15, and reports no resistance. Values in
            // [0,1) leave power unchanged and only shorten the duration later.
            if (knockbackResistance >= 1f)
            {
                power = 0;
                knockbackResistPercentage = 1f;
            }
            else if (knockbackResistance < 0)
            {
                power *= 1f - knockbackResistance;
                knockbackResistPercentage = 0;
            }
            else
            {
                knockbackResistPercentage = knockbackResistance;
            }
        }
        else
        {
            knockbackResistPercentage = 0;
        }

        return (power, knockbackResistPercentage);
    }
    
    /// <summary>
    /// Calculates knock back resist based on power.
    /// </summary>
    /// <param name="victim">The entity that is receiving knockback.</param>
    /// <param name="strength">The strength (power) of the knockback.</param>
    /// <param name="direction">The normalized vector which defined the direction of the knockback.</param>
    public static void CalculateAndApplyKnockback(EntityWrapper victim, float strength,  Vector3 direction)
    {
        var (power, resistPercentage) = CalculateKnockbackResist(victim, strength);
        
        // Only the sign of the resisted power is used here; the applied vector still uses the raw
        // strength, with resistance acting through the duration.
        if (power <= 0)
            return;
        
        ApplyKnockback(victim, direction * strength, StandardKnockbackDuration, resistPercentage);
    }

    /// <summary>
    /// Applies knockback to the target using the given hit info if hit info has damage.
    /// </summary>
    /// <param name="victim">The entity that is receiving knockback.</param>
    /// <param name="hitInfo">The hit informaton containing knockback relevant values.</param>
    /// <param name="stunningEntityId">Who dealt the hit, recorded on a stunned victim.</param>
    public static void ApplyKnockback(EntityWrapper victim, HitInfo hitInfo, Guid? stunningEntityId = null)
    {
        // Sums of 1 or less are treated as no damage, so stun and knockback are skipped for them
        // too.
        if (hitInfo.DamageSum() <= 1f) // Hardcoded 1 incase of box healing
            return;

        if (hitInfo.StunPower > 0f)
            victim.Stun(hitInfo.StunPower, false, stunningEntityId);
        
        if (hitInfo.Knockback <= 0f)
            return;
        
        // A fully resisted hit would give a zero duration, so it stops here before reaching the
        // entity system.
        if (hitInfo.ResistedKnockbackPercentage >= 1f) // No knockback
            return;
        
        // Hit knockback is tripled but lasts only 0.06s, so it is a short strong shove rather than
        // the standard 0.25s push.
        ApplyKnockback(victim, hitInfo.KnockbackDirection * hitInfo.Knockback * 3, 0.06f, hitInfo.ResistedKnockbackPercentage);
    }

	/// <summary>
	/// Applies knockback without any resistance.
	/// </summary>
	/// <param name="victim">The entity that is receiving knockback.</param>
	/// <param name="strength">The strength (power) of the knockback.</param>
	/// <param name="direction">The normalized vector which defined the direction of the knockback.</param>
	public static void ApplyKnockbackWithoutResist(EntityWrapper victim, float strength, Vector2 direction)
    {
        ApplyKnockback(victim, strength * direction.ToVector3Xy(), StandardKnockbackDuration);
    }

    /// <summary>
    /// Applies knockback without any resistance.
    /// </summary>
    /// <param name="victim">The entity that is receiving knockback.</param>
    /// <param name="strength">The strength (power) of the knockback.</param>
    /// <param name="duration">The duration the knockback should be applied.</param>
    /// <param name="direction">The normalized vector which defined the direction of the knockback.</param>
    public static void ApplyKnockbackWithoutResist(EntityWrapper victim, float strength, float duration, Vector2 direction)
    {
        ApplyKnockback(victim, strength * direction.ToVector3Xy(), duration);
    }

    /// <summary>
    /// Applies knockback to the target.
    /// </summary>
    /// <param name="victim">The entity that is receiving knockback.</param>
    /// <param name="knockBack">The magnitude and direction of the knockback.</param>
    /// <param name="duration">The duration the knockback should be applied.</param>
    /// <param name="resistedPercentage">Knockback strength reduction percentage</param>
    public static void ApplyKnockback(EntityWrapper victim, Vector3 knockBack, float duration, float resistedPercentage = 0f)
    {
        // An empty id marks an entity that cannot be addressed by the system or bridge, so nothing
        // is applied.
        if(victim.Id == Guid.Empty)
            return;

        if(victim.Immovable)
            return;

        // Vectors shorter than 0.01 are dropped, which also keeps near-zero directions from being
        // sent over the bridge.
        if (knockBack.Length() < 0.01f)
            return;
        
        if(knockBack.IsWonky())
            return;

        if(duration.IsWonky())
            return;

        // Resistance shortens the duration, not the speed: 0.25s at 40% resistance lasts 0.15s.
        victim.System.SetKnockback(victim.Eid, knockBack, duration * (1f - resistedPercentage));
        
        // Send the knockback to the client have it handle the predicted knockback.
        victim.System.Bridge.ApplyKnockback(victim, knockBack, duration * (1f - resistedPercentage));
    }
    
    /// <summary>
    /// Sets knockback to a specific position. This overrides this entities movement logic.
    /// If you simply want to add knockback then use the other SetKnockback functions.
    /// </summary>
    /// <param name="entity">The entity to apply the knockback too.</param>
    /// <param name="speed">The velocity of the knockback being applied.</param>
    /// <param name="duration">The duration of the knockback.</param>
    public static void SetKnockback(EntityWrapper entity, Vector3 speed, float duration)
    {
        if(speed.IsWonky())
            return;
        
        if(duration.IsWonky())
            return;

        
        // Unlike ApplyKnockback this ignores immovability and the empty id, and does not notify
        // the bridge.
        entity.System.SetKnockback(entity.Eid, speed, duration);
    }

    /// <summary>
    /// Scales all nine damage types by multiplier, adding the skill bonus when both entity and
    /// skill are given: multiplier 2 with a 0.5 skill bonus gives 3x. min and max are only read;
    /// results go to outMin and outMax.
    /// </summary>
    public static void CalculateMinMaxDamageArrays(DamageTypesArray min, DamageTypesArray max, float multiplier, string? skillId, EntityWrapper? entity, DamageTypesArray outMin, DamageTypesArray outMax)
    {
        if (entity != null && skillId != null)
        {
            var skillDmgMul = entity.System.Bridge.GetSkillDamageMultiplier(entity, skillId);
            multiplier *= 1f + skillDmgMul;
        }

        // Nine matches the number of slots DamageTypesArray is indexed with throughout this file.
        for (int i = 0; i < 9; i++)
        {
            outMin[i] = min[i] * multiplier;
            outMax[i] = max[i] * multiplier;
        }
    }


    /// <summary>
    /// Gets the hit info. Knockback and critical chance and damage are accounting for in the returned resulting hit info.
    /// </summary>
    /// <param name="victim">The entity the hit the victim.</param>
    /// <param name="stunPower"></param>
    /// <param name="critChance">Overrideable critical chance value.</param>
    /// <param name="critMultiplier">Overrideable critical damage value.</param>
    /// <param name="totalKnockbackPower">The knockback power to be calculated against the victim's knocback resist value.</param>
    /// <param name="knockbackDirection">The direciton of the knockback..</param>
    /// <param name="damageTypes">The array containing the damage values.</param>
    /// <param name="maxDamage">If a rnadom amount between damageTypes and maxDamage should be dealt then use this</param>
    /// <param name="extraMultiplier">Extra damage multiplier.</param>
    /// <param name="unresistable">Can the victim resist the damage</param>
    /// <param name="armorPiercing">The amount of armor piercing to use when resisting the damage.</param>
    /// <returns>The final hit info calculated.</returns>
    public static HitInfo CalculateHitInfo(EntityWrapper victim, float stunPower, float critChance, float critMultiplier, float totalKnockbackPower, Vector3 knockbackDirection, AttackType attackType, 
        DamageTypesArray damageTypes, DamageTypesArray? maxDamage = null, float extraMultiplier = 1f, bool unresistable = false, float armorPiercing = 0f)
    {
        var hasStats = victim.Mask.HasFlags(Component.Stats);
        
        var hitInfo = new HitInfo();
        
        var finalDamage = new DamageTypesArray();
        var resisted = new DamageTypesArray();
        
        // Knockback is resolved even for victims without health, so walls or props can still be
        // pushed.
        var (knockback, resistedPercentage) = CalculateKnockbackResist(victim, totalKnockbackPower);

        hitInfo.Knockback = knockback;
        hitInfo.StunPower = stunPower;
        hitInfo.ResistedKnockbackPercentage = resistedPercentage;
        hitInfo.KnockbackDirection = knockbackDirection;

        if (!victim.Mask.HasFlags(Component.Health))
        {
            hitInfo.Damage = new DamageTypesArray();
            hitInfo.Resisted = resisted;
            return hitInfo;
        }

        float critMultiplierToUse = 1f;
            
        // Calc crit
        if (critChance > 0f && RandomHelper.NextFloat(SharedGlobals.Random) <= critChance)
        {
            hitInfo.Critical = true;
            critMultiplierToUse = critMultiplier;
        }
            
        // Additional Multipliers
        critMultiplierToUse *= extraMultiplier;
            
        // If siege attack modify damage            
        if (attackType == AttackType.Siege && hasStats)
            critMultiplierToUse *= victim.Stats.Get(nameof(EntityStats.SiegeDamageTakenModifier));
            
        if (damageTypes != null)
        {
            for (int i = 0; i < 9; i++)
            {
                var damage = damageTypes[i];
                // With maxDamage each type is rolled between its min and max before resistances
                // apply.
                if (maxDamage != null)
                    damage = SharedGlobals.Random.NextFloat(damage, maxDamage[i]);
                    
                finalDamage[i] = damage;
            }

            // Resistances are applied before the crit and extra multipliers, so those multipliers
            // scale the post-resist damage and are never resisted themselves.
            if (hasStats && !unresistable)
                victim.Stats.DoResistCalculations_Destructive(finalDamage, resisted, armorPiercing);
            
            //Multiply each damage by the crit multiplier. This can be 1 if no crit.
            for (int i = 0; i < 9; i++)
                finalDamage[i] *= critMultiplierToUse;    
            
            hitInfo.Damage = finalDamage;
            hitInfo.Resisted = resisted;
        }
        else
        {
            hitInfo.Damage = new DamageTypesArray();
            hitInfo.Resisted = new DamageTypesArray();
        }
        
        return hitInfo;
    }
    
    /// <returns>Normalized vector toward direction of damage.</returns>
    public static Vector3 GetDamageDirection(Vector3? hitPosition, Vector3? hitVelocity, Vector3 victimPosition)
    {
        // We have a velocity but probably no hit position
        if (hitVelocity != null && hitVelocity.Value.TryNormalize(out var normalisedVelocity))
            return normalisedVelocity;
        
        // else if we have hit position
        if (hitPosition != null)
        {
            // get direction based off of hit positions
            return (victimPosition.ToVector2() - hitPosition.Value.ToVector2()).NormalizeSafe().ToVector3Xy();
        }

        // Callers treat a zero direction as no knockback.
        return Vector3.Zero;
    }

    public static (float Damage, DamageInfo DamageInfo) CalculateAndApplyDamage(EntityWrapper? owner, EntityWrapper victim, DamageTypesArray damageTypes, Vector3? hitPosition,
        Vector3? hitVelocity, DamageSourceType damageSourceType, DamageVfxType damageVfxType = DamageVfxType.Default, bool canCrit = true, float totalKnockbackPower = 0f, float totalStunPower = 0f,
        DamageVfxModifier damageVfxModifier = DamageVfxModifier.Normal)
    {
        var damageInfo = CalculateDamage(owner, victim, damageTypes, hitPosition, hitVelocity, damageSourceType, null, damageVfxType, canCrit, totalKnockbackPower, totalStunPower, damageVfxModifier);

        return (DoDamage(damageInfo), damageInfo);
    }

    public static DamageInfo CalculateDamage(EntityWrapper? owner, EntityWrapper victim, DamageTypesArray damageTypes, Vector3? hitPosition,
        Vector3? hitVelocity, DamageSourceType damageSourceType, string? associatedSkillId, DamageVfxType damageVfxType = DamageVfxType.Default, bool canCrit = true, float totalKnockbackPower = 0f, float totalStunPower = 0f,
        DamageVfxModifier damageVfxModifier = DamageVfxModifier.Normal, AttackType attackType = AttackType.Undefined, bool unresistable = false)
    {
        // Get the damage direction
        var direction = GetDamageDirection(hitPosition, hitVelocity, victim.Position);
        
        // No direction so no knockback!
        if(direction == Vector3.Zero)
            totalKnockbackPower = 0;

        // Without an owner that has stats, crits never happen and critDamage keeps its 2x value
        // unused.
        float critChance = 0f;
        float critDamage = 2f;
        
        var ownerHasStats = owner != null && owner.Mask.HasFlags(Component.Stats);

        if (ownerHasStats)
        {
            critChance = owner!.Stats.Get(nameof(EntityStats.CritChance));
            critDamage = owner.Stats.Get(nameof(EntityStats.CritDamage));
        }
        
        var hitInfo = CalculateHitInfo(victim, totalStunPower, canCrit ? critChance : 0, 
            critDamage, totalKnockbackPower, direction, attackType, damageTypes, null, 1, unresistable:unresistable);
        
        // Final damage info after resistances, bonuses etc.
        var damageInfo = new DamageInfo(new DamageVfx{ Modifier = damageVfxModifier, Type = damageVfxType }, damageSourceType, victim, hitInfo, owner, hitPosition,
            hitVelocity, attackType, associatedSkillId, null);

        return damageInfo;
    }

    public static float ApplyDamage(EntityWrapper victim, HitInfo info, EntityWrapper owner, Vector3? hitPosition,
        Vector3? hitVelocity, DamageSourceType damageSourceType, string? skillTypeBonusDamage, DamageVfxType damageVfxType = DamageVfxType.Default,
        DamageVfxModifier damageVfxModifier = DamageVfxModifier.Normal, AttackType attackType = AttackType.Undefined, string spellId = null)
    {
        var damageInfo = new DamageInfo(new DamageVfx { Modifier = damageVfxModifier, Type = damageVfxType }, damageSourceType, victim, info, owner, hitPosition,
            hitVelocity, attackType, skillTypeBonusDamage, spellId);
        
        return DoDamage(damageInfo);
    }

    public static float ApplyDamage(DamageInfo damageInfo)
    {
        return DoDamage(damageInfo);
    }

    public static float ApplyTrueDamage(EntityWrapper victim, float damage, Vector3? hitPosition = null,
        Vector3? hitVelocity = null, DamageSourceType damageSourceType = DamageSourceType.Impact, EntityWrapper? attacker = null, DamageVfxType damageVfxType = DamageVfxType.Default,
        DamageVfxModifier damageVfxModifier = DamageVfxModifier.Normal, AttackType attackType = AttackType.Undefined)
    {
        var damageVfx = new DamageVfx { Modifier = damageVfxModifier, Type = damageVfxType };

        return DoDamage(new DamageInfo(damageVfx, damageSourceType, victim,
            new HitInfo()
            {
                Critical = false,
                Damage = new DamageTypesArray(damage, 0, 0, 0, 0, 0, 0, 0, 0),
                Resisted = new DamageTypesArray()
            },
            attacker, hitPosition, hitVelocity, attackType, null, null));
    }
    
    /// <summary>
    /// Applies damage info to entity based on the hit info. Uses resistance.
    /// </summary>
    /// <param name="damageInfo">The damage info.</param>
    /// <returns>The final damage of the attack.</returns>
    public static float DoDamage(DamageInfo damageInfo)
    {
        var entitySystem = damageInfo.Victim.System;
        var id = damageInfo.Victim.Eid;

        // Entities without health take nothing and trigger no auras or threat.
        if (!entitySystem.Mask[id].HasFlags(Component.Health))
            return 0;

        ref var health = ref entitySystem.HealthComponent[id];

        // Already dead entities return 0 here, so kill handling runs once per death.
        if (health.Health <= 0)
            return 0;
        
        // The bridge may choose to ignore this damage.
        if (damageInfo.Victim.System.Bridge.IgnoreDoDamage(damageInfo))
            return 0;
        
        var damageTaken = damageInfo.HitInfo.DamageSum();
        
        // Health above max is clamped first so overheal does not inflate the measured damage.
        if(health.Health > health.MaxHealth)
            health.Health = health.MaxHealth;
        
        
        var preHealth = health.Health;

        // Damage dealt is measured in whole health points: 10.2 to 7.9 ceils to 11 and 8, counting
        // as 3.
        var roundedHealthPre = (int)Math.Ceiling(health.Health);

        var countAsHit = false;
        
        
        var blockedDamage = 0f;


        // The controller may change total damage, blocked amount, vfx, crit flag and whether this
        // counts as a hit, e.g. for shields.
        if (entitySystem.Mask[id].HasFlags(Component.Controller))
        {
            var damageResult = new DamageResult()
            {
                DamageVfx = damageInfo.DamageVfx,
                HitInfo = damageInfo.HitInfo,
                SourceEntity = damageInfo.SourceEntity,
                SourceEntityId = damageInfo.SourceEntity?.Id,
                DamageInfo = damageInfo,
                TotalDamageTaken = damageTaken,
                CountAsHit = true
            };
            
            entitySystem.ControllerComponent[id].Controller.OnDamaged(damageResult);

            damageTaken = damageResult.TotalDamageTaken;
            
            // Needed for shield damage vfx.
            damageInfo.DamageVfx = damageResult.DamageVfx;

            countAsHit = damageResult.CountAsHit;

            blockedDamage = damageResult.BlockedDamage;
            
            damageInfo.HitInfo.Critical = damageResult.HitInfo.Critical;
        }

        // Network damage may carry an authoritative total that replaces the local calculation,
        // including controller changes.
        if (damageInfo.FromNetwork && damageInfo.TotalDamageOverride.HasValue)
            damageTaken = damageInfo.TotalDamageOverride.Value;

        // No damage to deal and controller says its not a hit. Stop here.
        if (damageTaken <= 0f && !countAsHit)
            return 0;

        var impact = !damageInfo.FromNetwork && damageInfo.DamageSourceType == DamageSourceType.Impact;

        // Blocked damage is subtracted only when health is reduced; bridge callbacks still receive
        // the unblocked total.
        if (!health.DoDamage(damageTaken - blockedDamage, impact))
            return 0f;

        var roundedHealthPost = (int)Math.Ceiling(health.Health);

        var actualDamageDealt = (float)roundedHealthPre - roundedHealthPost;

        damageInfo.Victim.System.Bridge.OnEntityTookDamage(damageInfo.Victim, damageTaken, actualDamageDealt,
            blockedDamage, damageInfo, preHealth, countAsHit);

        // Matching auras are copied into a pooled buffer first, so auras that alter the list while
        // firing do not disturb iteration.
        var sourceEntityAuras = damageInfo.SourceEntity?.System.General[damageInfo.SourceEntity.Eid].Auras;
        
        if (sourceEntityAuras != null)
        {
            var count = sourceEntityAuras.Count;
            var gottenBuffer = ArrayPool<AbstractAura<EntityWrapper>>.Shared.Rent(count);
            var gottenBufferIndex = 0;
               
            for (int i = 0; i < count; i++)
            {
                var aura = sourceEntityAuras[i];

                if (aura.BaseState.AuraTriggers.TriggersFromHitDealt(damageInfo.AttackType, damageInfo.HitInfo.Critical))
                {
                    gottenBuffer[gottenBufferIndex] = aura;
                    gottenBufferIndex++;
                }
            }

            for (int i = 0; i < gottenBufferIndex; i++)
            {
                gottenBuffer[i].OnAuraHitDealtTriggerFire(damageInfo);
            }
            
            // The buffer is cleared on return so the shared pool holds no aura references.
            ArrayPool<AbstractAura<EntityWrapper>>.Shared.Return(gottenBuffer, true);
        }
        
        var auras = damageInfo.Victim.System.General[damageInfo.Victim.Eid].Auras;

        if (auras != null)
        {
            var count = auras.Count;
            var gottenBuffer = ArrayPool<AbstractAura<EntityWrapper>>.Shared.Rent(count);
            var gottenBufferIndex = 0;
            
            for (int i = 0; i < count; i++)
            {
                var aura = auras[i];
                
                if (aura.BaseState.AuraTriggers.TriggersFromHitTaken(damageInfo.AttackType))
                {
                    gottenBuffer[gottenBufferIndex] = aura;
                    gottenBufferIndex++;
                }
            }

            for (int i = 0; i < gottenBufferIndex; i++)
                gottenBuffer[i].OnAuraHitTakenTriggerFire(damageInfo);
            
            ArrayPool<AbstractAura<EntityWrapper>>.Shared.Return(gottenBuffer, true);
        }
        
        // Kill handling runs after both aura passes, so triggers still see the victim before death
        // callbacks.
        CheckIfKilled(damageInfo, damageTaken - blockedDamage);

        var systemMask = entitySystem.Mask[id];

        if (systemMask.HasFlag(Component.Aggressive))
        {
            var attackingEntity = damageInfo.SourceEntity;
            
            if(attackingEntity != null)
                entitySystem.AggressiveComponent[id].GenerateThreat(attackingEntity, actualDamageDealt, damageInfo.Victim);
        }

        return actualDamageDealt;
    }

    private static void CheckIfKilled(DamageInfo damageInfo, float damage)
    {
        var entitySystem = damageInfo.Victim.System;
        var id = damageInfo.Victim.Eid;

        if (!entitySystem.Mask[id].HasFlags(Component.Health))
            return;

        if (entitySystem.HealthComponent[id].Health > 0)
            return;
        
        // Entities without a controller are always killed with default behaviour.
        if (!entitySystem.Mask[id].HasFlags(Component.Controller))
        {
            entitySystem.Bridge.OnEntityKilled(damageInfo, new OnKilledBehaviour(), damage);
            return;
        }

        var damageResult = new DamageResult
        {
            DamageInfo = damageInfo,
            DamageVfx = damageInfo.DamageVfx,
            HitInfo = damageInfo.HitInfo,
            SourceEntity = damageInfo.SourceEntity,
            SourceEntityId = damageInfo.SourceEntity?.Id,
            TotalDamageTaken = damage
        };

        // A controller returning false from OnOutOfHealth prevents the kill, leaving the entity at
        // zero or less health.
        if (!entitySystem.ControllerComponent[id].Controller.OnOutOfHealth(damageResult))
            return;

        var onKilled = entitySystem.ControllerComponent[id].Controller.OnKilled(new EntityKillInfo
        {
            DamageResult = damageResult
        });

        entitySystem.Bridge.OnEntityKilled(damageInfo, onKilled, damage);
    }
    
    
    public static void ApplyDamageResistToResult(DamageResult damageResult, float damageResistance)
    {
        //Fyi: Minus damageresistance as the damage resistance is a value that represents how important damage reduction is. Giving resistance generally lowers damage.
        //The more damage resistance the entity have the more lesser intensity there is to it actually damaging it.
        damageResult.TotalDamageTaken *= 1 - damageResistance;
    }

}
