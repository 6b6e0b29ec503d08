/*
 * Null-object implementation of IEntitySystemBridge with one shared instance. Its notification
 * methods do nothing, and its queries return 0, false or null. GetWorldStatsValue is the
 * exception: it answers with the stat's configured default.
 */
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Spells;
using System;
using System.Collections.Generic;

namespace Shared.Interfaces.Entity
{
    /// <summary>
    /// Should only be used as a turnkey for a reference declaration
    /// </summary>
    public class EmptyEntitySystemBridge : IEntitySystemBridge
    {
        /// <summary>
        /// The private constructor leaves Instance as the only object of this type.
        /// </summary>
        private EmptyEntitySystemBridge()
        {
        }

        public static readonly EmptyEntitySystemBridge Instance = new EmptyEntitySystemBridge();
        
        public void OnEntityRemove(EntityWrapper entity, EntityRemoveInfo removeInfo)
        {
        }

        public float GetSkillDamageMultiplier(EntityWrapper entity, string skillId)
        {
            // Returns 0 rather than a neutral 1, so anything multiplied by this result becomes 0.
            return 0;
        }

        public void OnEntityTookDamage(EntityWrapper entity, float actualDamage, float displayDamage, float blockedDamage, DamageInfo damageInfo,
            float beforeDamagedHealth, bool countAsHit)
        {
        }

        /// <summary>
        /// Never asks for damage to be skipped.
        /// </summary>
        public bool IgnoreDoDamage(DamageInfo damageInfo)
        {
            return false;
        }

        public void CastSpell(
            string spellId,
            Vector3 position,
            float direction,
            EntityWrapper castingEntity,
            object overrideSpellTypeArgs,
            AttackSpellArgs overrideAttackSpellArgs,
            Guid? target = null,
            ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction)
        {
        }

        public void CastSnapshotSpell(
            CastSpellArgs castSpellArgs,
            Vector3 position,
            float direction,
            EntityWrapper castingEntity,
            object overrideSpellTypeArgs,
            AttackSpellArgs overrideAttackSpellArgs,
            Guid? target = null,
            ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction)
        {
        }

        public void ApplyKnockback(EntityWrapper victim, Vector3 knockBackVelocity, float duration)
        {
        }

        public void OnThrownHit(EntityWrapper entityWrapper, bool kill)
        {
        }

        public IReadOnlyCollection<ItemInstanceModel> GetEquippedItems(EntityWrapper entity)
        {
            // Returns null rather than an empty collection, so a caller that iterates the result
            // must check for null first.
            return null;
        }

        public void OnEntityKilled(DamageInfo damageInfo, OnKilledBehaviour handledInfo, float damageDone)
        {
        }

        public IReadOnlyCollection<AbstractAura<EntityWrapper>> GetFavourAndGlobalAuras(EntityWrapper entity)
        {
            // Also null, as is the result of GetEntityAuraInstance below.
            return null;
        }
        
        public AbstractAura<EntityWrapper> GetEntityAuraInstance(EntityAuraInfo auraInfo, Guid? ownerEntityId)
        {
            return null;
        }

        public float GetWorldStatsValue(string worldStatId)
        {
            // Answers with the stat's DefaultValue, as if nothing had modified the world stat.
            return EntityStatsDataBase.GetStatOrMissing(worldStatId).DefaultValue;
        }
    }
}
