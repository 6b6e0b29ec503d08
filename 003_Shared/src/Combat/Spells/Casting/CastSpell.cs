/*
 * Carries one cast spell's state (owner, casting context, snapshot damage data, per-cast SpellData
 * counters and optional callbacks) and works out what happens when one of its hits lands.
 * ProjectileHit takes a projectile index and collision data, reads and writes the projectile
 * system's per-projectile arrays, applies damage and knockback through SharedCombatHandler, spends
 * piercing and bounce counts, fires chained spells and then decides whether to remove the
 * projectile. Hit does the damage part for a victim and position passed in directly, with no
 * projectile arrays. Both run the OnHit callback first and CheckChainedSpells last, and Update
 * only forwards to OnUpdate.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Spells;

namespace Shared.Combat.Spells.Casting;

public class CastSpell
{
    /// <summary>
    /// Per-update callback that receives the elapsed time, this spell and the index of the
    /// projectile being updated.
    /// </summary>
    public delegate void OnUpdateDelegate(float dt, CastSpell spell, int projectileId);

    public readonly ProjectileSystem System;
    public readonly EntityWrapper Owner;
    public readonly SpellCastingContext Context;
    /// <summary>
    /// Runs at the start of every hit, before damage is worked out, so in ProjectileHit it can
    /// change Parameters.DamageMultiplier for that hit.
    /// </summary>
    public readonly Action<ProjectileHitData, CastSpell>? OnHit;
    public readonly OnUpdateDelegate? OnUpdate;
    public readonly FactionMask FactionMask;
    public readonly ProjectileHitFlags CanHit;
    public readonly DamageSourceType DamageSourceType;
    /// <summary>
    /// Not readonly: piercing and bounce counts are decremented in place on this field as hits
    /// land, so the remaining counts are kept here between hits.
    /// </summary>
    public SpellData SpellData;
    public readonly CastSpellArgs CastSpellArgs;
    /// <summary>
    /// Reset to a multiplier of 1 on every projectile hit; only ProjectileHit reads it.
    /// </summary>
    public HitParameters Parameters;
    /// <summary>
    /// Passed to ShouldApplyDamage on every hit and used in CheckChainedSpells to skip chains this
    /// side should not cast.
    /// </summary>
    public bool OwnedByOtherPeer;

    public CastSpell(ProjectileSystem system, EntityWrapper owner, SpellCastingContext context, SpellData spellData,
        CastSpellArgs castSpellArgs,
        DamageSourceType damageSourceType, 
        Action<ProjectileHitData, CastSpell>? onHit = null,
        OnUpdateDelegate? onUpdate = null,
        ProjectileHitFlags canHit = ProjectileHitFlags.NoSharedFaction)
    {
        System = system;
        Owner = owner;
        Context = context;
        OnHit = onHit;
        SpellData = spellData;
        OnUpdate = onUpdate;
        // A null owner gives FactionMask.None.
        FactionMask = owner?.FactionMask ?? FactionMask.None;
        CanHit = canHit;
        CastSpellArgs = castSpellArgs;
        this.DamageSourceType = damageSourceType;
    }

    public void ProjectileHit(ProjectileHitData hitData)
    {
        // Reset before OnHit runs so a multiplier set by the callback on an earlier hit does not
        // carry over to this one.
        Parameters.DamageMultiplier = 1.0f;
        OnHit?.Invoke(hitData, this);

        // Starts true; entity piercing with count left, terrain piercing, a bounce with count
        // left, or an AoE spell each keep the projectile alive.
        bool deleteProjectile = true;
        SpellComponents mask = SpellData.Mask;
        int projectileIndex = hitData.ProjectileId;
        EntityWrapper victim = hitData.Victim;

        // Default hit point is the projectile position moved by the 2D collision point, with Z
        // unchanged; it is replaced below when the victim has a collision shape.
        Vector3 projectilePosition = System.Position[projectileIndex].Vector;
        Vector3 hitPosition = projectilePosition;
        hitPosition += hitData.CollisionData.CollisionPoint.ToVector3Xy();

        // A false result skips damage and the Target chains, but the whitelist, counters, other
        // chains and projectile removal still run; only RemoveCastSpell is then skipped.
        bool shouldApplyDamage = System.SpellManager.ShouldApplyDamage(OwnedByOtherPeer, victim);

        if (victim != null)
        {
            if (shouldApplyDamage)
            {
                #region Damage

                // The hit point becomes the projectile's nearest point inside the victim's
                // bounding box, e.g. a box at (10,10) of size (4,4) and a projectile at (20,12)
                // give (14,12), at the projectile's height.
                if (victim.Mask.HasFlags(Component.Collision) && victim.Shape != null)
                {
                    Vector2 entityPosition = victim.Position.ToVector2();
                    var boundingBox = victim.Shape.GetBoundingBoxRectangle(entityPosition);
                    Vector2 position2 = projectilePosition.ToVector2();
                    var positionInBoundingBox = (position2 - boundingBox.Position).ClampSafe(Vector2.Zero,
                        boundingBox.Size) + boundingBox.Position;
                    hitPosition = positionInBoundingBox.ToVector3Xy();
                    hitPosition.Z = projectilePosition.Z;


                    bool isAoe = System.Mask[projectileIndex].HasFlags(ProjectileMask.Aoe);
                    if (isAoe)
                    {
                        // AoE projectiles raise the hit point by half the AoE height.
                        hitPosition.Z += System.AoE[projectileIndex].Height / 2;
                    }
                }

                // Knockback direction falls back in order: projectile velocity, then the collision
                // normal, then the flat direction from projectile to victim; a later source is
                // used only when the earlier one is zero.
                Vector3 knockbackDirection = Vector3.Zero;
                if (System.Mask[projectileIndex].HasFlags(ProjectileMask.Velocity))
                {
                    knockbackDirection = System.Velocity[projectileIndex].Vector;
                }

                if (knockbackDirection == Vector3.Zero)
                {
                    knockbackDirection = hitData.CollisionData.CollisionNormal.ToVector3Xy();
                }

                // Flat direction from projectile to victim, also passed to CalculateHitInfo as the
                // knockback direction.
                Vector2 direction = (victim.Position2 - projectilePosition.ToVector2()).NormalizeSafe();
                
                Vector3 centerOfEntityDirection = direction.ToVector3Xy();
                if (knockbackDirection == Vector3.Zero)
                {
                    knockbackDirection = centerOfEntityDirection;
                }
                
 
                float knockback = CastSpellArgs.SnapShotData.Knockback;

                if (victim.Mask.HasFlags(Component.Health))
                {
                    // Damage is only worked out when MinDamage or MaxDamage is set; otherwise
                    // nothing is applied and the piercing count is not reset here.
                    if ((CastSpellArgs.SnapShotData.MaxDamage != null)
                        || CastSpellArgs.SnapShotData.MinDamage != null)
                    {
                        float damageMultiplier = 1;
                        if (SpellData.Mask.HasFlags(SpellComponents.Backstab))
                        {
                            // Immovable victims never get the backstab multiplier.
                            if (!victim.Immovable)
                            {
                                var victimDirection = victim.Direction.DirectionToVector2();
                                var angle = System.Position[projectileIndex].Angle.AngleToVector();


                                // A dot product above 0.5 means the projectile travels the way the
                                // victim faces, that is, it hits from behind; for unit vectors
                                // that is an angle under 60 degrees.
                                if (Vector2.Dot(victimDirection, angle) > 0.5f)
                                {
                                    damageMultiplier = SpellData.Backstab.DamageMultiplier;
                                }
                            }
                        }

                        // Without the Knockback component, the knockback strength and the
                        // direction passed to CalculateHitInfo are zeroed, but knockbackDirection
                        // still goes to ApplyDamage.
                        if (!mask.HasFlags(SpellComponents.Knockback))
                        {
                            knockback = 0;
                            centerOfEntityDirection = default;
                        }

                        // spell-world-stats
                        damageMultiplier *= System.SpellManager.GetWorldStatsValue("WorldStats_DamageModifier");

                        // The final multiplier is the callback's Parameters value times the
                        // backstab value times the world modifier, e.g. 1 × 2 × 1.5 = 3.
                        HitInfo hitInfo = SharedCombatHandler.CalculateHitInfo(
                            victim,
                            CastSpellArgs.SnapShotData.StunPower,
                            CastSpellArgs.SnapShotData.CritChance,
                            CastSpellArgs.SnapShotData.CritMultiplier,
                            knockback,
                            centerOfEntityDirection,
                            CastSpellArgs.SnapShotData.AttackType,
                            CastSpellArgs.SnapShotData.MinDamage,
                            CastSpellArgs.SnapShotData.MaxDamage,
                            Parameters.DamageMultiplier * damageMultiplier,
                            armorPiercing: CastSpellArgs.SnapShotData.ArmorPiercing);

                        float appliedDamage = SharedCombatHandler.ApplyDamage(victim, hitInfo,
                            Owner,
                            hitPosition, knockbackDirection,
                            DamageSourceType,
                            Context.Spell.AttackSpellArgs?.SkillTypeBonusDamage,
                            CastSpellArgs.SnapShotData.DamageVfx.Type,
                            CastSpellArgs.SnapShotData.DamageVfx.Modifier,
                            CastSpellArgs.SnapShotData.AttackType,
                            CastSpellArgs.SpellId);

                        // Knockback needs some strength, some damage actually applied, and a
                        // resisted fraction under 1.
                        if (hitInfo.Knockback > 0 && appliedDamage > 0 && hitInfo.ResistedKnockbackPercentage < 1)
                        {
                            SharedCombatHandler.ApplyKnockback(victim, hitInfo, Owner?.Id);
                        }

                        // A hit that deals no damage ends piercing: the count is set to 0, so the
                        // decrement below yields -1 and the projectile is deleted unless Bounce or
                        // Aoe keep it; counts of 16 or more are left as they are.
                        if (appliedDamage <= 0)
                        {
                            if (SpellData.Mask.HasFlags(SpellComponents.Piercing))
                            {
                                if (SpellData.Piercing.Count < 16)
                                {
                                    SpellData.Piercing.Count = 0;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The same piercing cut-off applies to victims without a Health component.
                    if (SpellData.Mask.HasFlags(SpellComponents.Piercing))
                    {
                        if (SpellData.Piercing.Count < 16)
                        {
                            SpellData.Piercing.Count = 0;
                        }
                    }
                }

                #endregion
            }


            // Non-AoE spells record the projectile's time lived against the victim id, AoE spells
            // that hit entities once record -1, and other AoE spells record nothing.
            if (System.Mask[projectileIndex].HasFlags(ProjectileMask.Collision))
            {
                var whitelist = System.Collision[projectileIndex].Whitelist;

                if (!mask.HasFlags(SpellComponents.Aoe))
                {
                    whitelist[victim.Id] = System.General[projectileIndex].TimeLived;
                }
                else if (SpellData.Aoe.OnlyHitEntitiesOnce)
                {
                    whitelist[victim.Id] = -1;
                }
            }

            // Each entity hit spends one pierce; e.g. Count 3 becomes 2 and the projectile
            // survives, while Count 1 becomes 0 and it is deleted.
            if (mask.HasFlags(SpellComponents.Piercing))
            {
                int value = --SpellData.Piercing.Count;
                if (value > 0)
                {
                    deleteProjectile = false;
                }
            }
        }
        else if (mask.HasFlags(SpellComponents.TerrainPiercing))
        {
            deleteProjectile = false;
        }


        // Bounce count is spent on every hit, whether on an entity or on terrain.
        if (mask.HasFlags(SpellComponents.Bounce))
        {
            CollisionData collisionData = hitData.CollisionData;
            int value = --SpellData.Bounce.Count;
            if (value > 0)
            {
                deleteProjectile = false;
                // Reflects the flat velocity about the collision normal, v − 2(v·n)n; e.g. v =
                // (3,−4) with n = (0,1) gives (3,4).
                System.Velocity[projectileIndex].Vector -=
                    (2.0f * Vector2.Dot(collisionData.CollisionNormal,
                        System.Velocity[projectileIndex].Vector.ToVector2()) * collisionData.CollisionNormal)
                    .ToVector3Xy();
                // Realigns the projectile's angle with the new velocity.
                System.Position[projectileIndex].Angle = System.Velocity[projectileIndex].Vector.ToAngle();
            }
        }

        // AoE projectiles are never removed by a hit, whatever the counters say.
        if (mask.HasFlags(SpellComponents.Aoe))
        {
            deleteProjectile = false;
        }

        // Chains fire before any removal, at the final hit position.
        CheckChainedSpells(hitPosition, victim, shouldApplyDamage);

        if (deleteProjectile)
        {
            // RemoveCastSpell is told the projectile part index and the 2D hit point, and only
            // when this side applied damage.
            System.RemoveProjectile(projectileIndex);
            if (shouldApplyDamage)
            {
                System.SpellManager.RemoveCastSpell(this, System.Cast[projectileIndex].ProjectilePartIndex,
                    hitPosition.ToVector2());
            }
        }
    }

    /// <summary>
    /// Applies a hit to a given victim at a given position without touching projectile arrays;
    /// victim must be non-null whenever damage applies, since its Mask is read.
    /// </summary>
    public void Hit(EntityWrapper victim, Vector3 hitPosition, Vector3 hitVelocity, Vector3 knockbackDirection)
    {
        OnHit?.Invoke(new ProjectileHitData() { Victim = victim }, this);
        // Only knockbackDirection is normalised; hitVelocity goes to ApplyDamage as given.
        knockbackDirection = knockbackDirection.NormalizeReturnSafe();
        bool shouldApplyDamage = System.SpellManager.ShouldApplyDamage(OwnedByOtherPeer, victim);
        if (shouldApplyDamage)
        {
            #region Damage

            if ((CastSpellArgs.SnapShotData.MaxDamage != null)
                || CastSpellArgs.SnapShotData.MinDamage != null)
            {
                SpellComponents mask = SpellData.Mask;
                float knockback = CastSpellArgs.SnapShotData.Knockback;
                float stunPower = CastSpellArgs.SnapShotData.StunPower;
                bool enemyHasHealth = victim.Mask.HasFlags(Component.Health);


                // Unlike ProjectileHit, no damage multiplier, backstab or world modifier is used
                // and armour piercing is 0; knockback is not zeroed here, but the Knockback
                // component gates ApplyKnockback below.
                HitInfo hitInfo = SharedCombatHandler.CalculateHitInfo(
                    victim,
                    stunPower,
                    CastSpellArgs.SnapShotData.CritChance,
                    CastSpellArgs.SnapShotData.CritMultiplier,
                    knockback,
                    knockbackDirection,
                    CastSpellArgs.SnapShotData.AttackType,
                    CastSpellArgs.SnapShotData.MinDamage,
                    CastSpellArgs.SnapShotData.MaxDamage,
                    armorPiercing: 0);

                float appliedDamage = SharedCombatHandler.ApplyDamage(victim, hitInfo,
                    Owner,
                    hitPosition, hitVelocity,
                    DamageSourceType,
                    Context.Spell.AttackSpellArgs?.SkillTypeBonusDamage,
                    CastSpellArgs.SnapShotData.DamageVfx.Type,
                    CastSpellArgs.SnapShotData.DamageVfx.Modifier);

                // Knockback is allowed against victims without Health even when no damage was
                // applied.
                if (!enemyHasHealth || appliedDamage > 0)
                {
                    if (mask.HasFlags(SpellComponents.Knockback) && hitInfo.ResistedKnockbackPercentage < 1)
                    {
                        SharedCombatHandler.ApplyKnockback(victim, hitInfo, Owner?.Id);
                    }
                }
            }

            #endregion
        }

        CheckChainedSpells(hitPosition, victim, shouldApplyDamage);
    }

    /// <summary>
    /// Casts each follow-up spell in CastSpellArgs.SpellChains whose event matches this hit and
    /// whose target can be resolved on this side.
    /// </summary>
    private void CheckChainedSpells(Vector3 castPosition, EntityWrapper victim, bool shouldApplyDamage)
    {
        // Another peer's spell that this side does not damage with fires no chains at all.
        if (OwnedByOtherPeer && !shouldApplyDamage)
        {
            return;
        }

        // Nothing chains when the context spell has no chain list.
        if (Context.Spell.ChainSpells == null) return;
        foreach (var chain in CastSpellArgs.SpellChains)
        {
            // OnEntityHit needs a victim, OnTerrainHit needs none and OnAnyHit always passes;
            // OnSpellEnded and unknown events throw.
            switch (chain.Event)
            {
                case SpellEvent.OnEntityHit:
                    if (victim == null) continue;
                    break;
                case SpellEvent.OnTerrainHit:
                    if (victim != null) continue;
                    break;
                case SpellEvent.OnSpellEnded:
                    throw new NotSupportedException();
                case SpellEvent.OnAnyHit:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Guid? entityId;
            switch (chain.Target)
            {
                // Target and TargetGround use the victim and are skipped when this side applies no
                // damage; a removed victim gives a null target id, and terrain hits chain only for
                // the local owner.
                case Aura.Args.Target.Target:
                case Aura.Args.Target.TargetGround:
                    if (victim != null)
                    {
                        if (!shouldApplyDamage)
                        {
                            continue;
                        }

                        entityId = victim.Removed ? null : victim.Id;
                    }
                    else
                    {
                        if (OwnedByOtherPeer)
                        {
                            continue;
                        }
                        entityId = null;
                    }

                    break;
                // Self targets the casting entity, or nothing when it is missing or removed.
                case Aura.Args.Target.Self:
                {
                    if (OwnedByOtherPeer)
                    {
                        continue;
                    }
                    entityId = Context.CastingEntity == null
                        ? null
                        : Context.CastingEntity.Removed
                            ? null
                            : Context.CastingEntity.Id;
                }
                    break;
                case Aura.Args.Target.ProjectilePosition:
                    if (OwnedByOtherPeer)
                    {
                        continue;
                    }
                    entityId = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A null lookup result skips this chain.
            SpellDataModel? spell = System.SpellManager.GetSpellAndSanityCheck(chain.Args.SpellId, null);
            if (spell != null)
            {
                Vector3 position = castPosition;
                // TargetGround drops the cast to the victim's floor height, or to 0 on a terrain
                // hit; other targets keep the hit height.
                if (chain.Target == Aura.Args.Target.TargetGround)
                {
                    if (victim != null)
                    {
                        position.Z = victim.FloorHeight;
                    }
                    else
                    {
                        position.Z = 0;
                    }
                }

                // The child context inherits direction, caster and item data from this cast,
                // clears OverrideAttackSpellArgs, and takes its position and target from above.
                SpellCastingContext childContext = new SpellCastingContext()
                {
                    Spell = spell,
                    Direction = Context.Direction,
                    CastingEntity = Context.CastingEntity,
                    ItemData = Context.ItemData,
                    OverrideAttackSpellArgs = null,
                    Position = position,
                    SpellTypeArgs = spell.SpellTypeArgs,
                    Target = entityId,
                };
                // The child cast keeps this spell's CanHit rule and world and is sent for online
                // sync.
                System.SpellManager.CastSnapshotSpell(childContext, chain.Args, CanHit, System.WorldId, sendOnlineSync: true);
            }
        }
    }


    /// <summary>
    /// Does nothing when no OnUpdate was given.
    /// </summary>
    public void Update(float dt, int projectileId)
    {
        OnUpdate?.Invoke(dt, this, projectileId);
    }

    /// <summary>
    /// Per-hit tuning that the OnHit callback can set; DamageMultiplier scales damage in
    /// ProjectileHit.
    /// </summary>
    public struct HitParameters
    {
        public float DamageMultiplier;
    }
}
