/*
 * Callback interface that shared entity code uses for several jobs. These are removal, damage and
 * kill notices, spell casting and knockback. It also covers thrown hits, equipped items, aura
 * lookup and world stat values, all behind one interface.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Spells;

namespace Shared.Interfaces.Entity;

public interface IEntitySystemBridge
{
    void OnEntityRemove(EntityWrapper entity,EntityRemoveInfo removeInfo);
    float GetSkillDamageMultiplier(EntityWrapper entity,string skillId);
    
    /// <summary>
    /// Receives three separate amounts (actual, display and blocked damage) plus the health before
    /// the hit. countAsHit says whether the call counts as a hit.
    /// </summary>
    void OnEntityTookDamage(EntityWrapper entity,float actualDamage, float displayDamage, float blockedDamage, DamageInfo damageInfo,
        float beforeDamagedHealth, bool countAsHit);
    bool IgnoreDoDamage(DamageInfo damageInfo);
    /// <summary>
    /// Both cast methods default target to null and canHit to NoSharedFaction, so callers that
    /// leave them out get those values.
    /// </summary>
    void CastSpell(string spellId, Vector3 position, float direction, EntityWrapper castingEntity, object overrideSpellTypeArgs,
        AttackSpellArgs overrideAttackSpellArgs, Guid? target = null, ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction);
    void CastSnapshotSpell(CastSpellArgs castSpellArgs, Vector3 position, float direction, EntityWrapper castingEntity,
        object overrideSpellTypeArgs, AttackSpellArgs overrideAttackSpellArgs, Guid? target = null,
        ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction);
    void ApplyKnockback(EntityWrapper victim, Vector3 knockBackVelocity, float duration);
    void OnThrownHit(EntityWrapper entityWrapper, bool kill);
    IReadOnlyCollection<ItemInstanceModel> GetEquippedItems(EntityWrapper entity);
    void OnEntityKilled(DamageInfo damageInfo, OnKilledBehaviour handledInfo, float damageDone);
    IReadOnlyCollection<AbstractAura<EntityWrapper>> GetFavourAndGlobalAuras(EntityWrapper entity);
    AbstractAura<EntityWrapper> GetEntityAuraInstance(EntityAuraInfo auraInfo, Guid? ownerEntityId);
    float GetWorldStatsValue(string worldStatId);
}
