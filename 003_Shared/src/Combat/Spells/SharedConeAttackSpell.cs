/*
 * Checks and builds the projectile arguments for a cone attack spell, and keeps a live cone
 * projectile facing its owner as that entity turns. GetProjectileArgs takes the cone's facing and
 * radius from the context, the caster and its stats, and pairs a base set with a cone set. Rotate
 * re-aims the projectile's stored angle and turns its extra collision offsets by the same amount,
 * so the shape stays in step with the facing.
 */
using System;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Spells;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedConeAttackSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        // Only the type of the spell args is checked. A missing position or caster is not a
        // failure, since GetProjectileArgs then falls back to the origin.
        if (context.SpellTypeArgs is not ConeAttackSpellArgs _)
            return CanCastSpellResult.FailWithWarning;
        
        return CanCastSpellResult.CanCast;
    }
    
    /// <summary>
    /// Gets the cone arguments.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="castSpellArgs"></param>
    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.ConeProjectileArgs) 
        GetProjectileArgs(ProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs, CastSpell.OnUpdateDelegate onUpdate, Action<ProjectileHitData, CastSpell>? onHit = null)
    {
        var castingEntity = context.CastingEntity;
        var spellTypeArgs = (ConeAttackSpellArgs)context.SpellTypeArgs;
        var attackSpellArgs = context.Spell.AttackSpellArgs;


        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData, context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // Facing comes from the context direction, else the caster's direction, else 0.
        var angle = context.Direction != null ? context.Direction.Value.DirectionToAngle() : castingEntity?.Direction.DirectionToAngle() ?? 0f;

        var castSpell = new CastSpell(projectileSystem, castingEntity, context, spellData, castSpellArgs, DamageSourceType.DamagingArea, onHit, onUpdate, canHit: context.Spell.CanHit);

        // The weapon range from the caster's stats applies only when the caster exists, has Stats
        // and the attack args don't set SkipEntityStats. Otherwise the spell's own Range is used
        // as given.
        var range = attackSpellArgs is { SkipEntityStats: true } || castingEntity == null || !castingEntity.MaskRef.HasFlags(Component.Stats) 
            ? spellTypeArgs.Range : castingEntity.Stats.GetCalculatedWeaponAttackRange(spellTypeArgs.Range);
        
        var baseProjectileArgs = new ProjectileFactory.BaseProjectileArgs
        {
            Position = context.Position ?? (castingEntity?.Position ?? Vector3.Zero),
            RelativeEntityPosition = spellTypeArgs.RelativeCastPosition,
            Angle = angle,
            MaxProjectileLifeLength = context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits,
        };

        // The collision height is a fixed 20 whatever the spell args say.
        var cone = new ProjectileFactory.ConeProjectileArgs
        {
            AngularWidth = spellTypeArgs.AngularWidth,
            CollisionHeight = 20f,
            Radius = range,
            DistanceOffset = spellTypeArgs.DistanceOffset
        };

        return (baseProjectileArgs, cone);
    }

    /// <summary>
    /// Visual cone is client.
    /// </summary>
    public static void Rotate(CastSpell spell, int projectileId)
    {
        var attachable = spell.System.Attachable[projectileId];

        var entity = spell.System.SpellManager.GetEntityFromId(attachable.EntityOwnerId);

        if (entity == null)
            return;

        var entityDirection = entity.Direction.DirectionToVector2();

        var list = spell.System.Collision[projectileId].ExtraCollisions;

        var relativeCastDirection = ((ConeAttackSpellArgs)spell.Context.SpellTypeArgs).RelativeCastDirection;
        
        float angleDif;
        
        // A non-zero RelativeCastDirection is measured against UnitY, and the owner's facing is
        // rotated by that angle, so the cone can point off to one side of where the entity looks.
        if (relativeCastDirection != Vector2.Zero)
        {
            var relAngle = relativeCastDirection.GetRelativeAngleBetweenVectors(Vector2.UnitY);

            var finalVectorNormalised = CandideMathHelper.RotateByAngle(entityDirection, relAngle);
            
            // The difference has to be taken against the old projectile angle before the next line
            // overwrites it.
            angleDif = finalVectorNormalised.GetRelativeAngleBetweenVectors(spell.System.Position[projectileId].Angle.AngleToVector());

            spell.System.Position[projectileId].Angle = finalVectorNormalised.ToAngle();
        }
        else
        {
            angleDif = entityDirection.GetRelativeAngleBetweenVectors(spell.System.Position[projectileId].Angle.AngleToVector());
            spell.System.Position[projectileId].Angle = entityDirection.ToAngle();
        }

        // Each extra collision offset is turned by angleDif with a 2D rotation. For example, an
        // angleDif of π/2 gives cos 0 and sin 1 and moves (1, 0) to (0, 1). Z is reset to 0 and
        // the paired value is kept.
        var cos = MathF.Cos(angleDif);
        var sin = MathF.Sin(angleDif);

        for (var i = 0; list!= null && i < list.Count; i++)
        {
            var original = list[i].Item1;

            list[i] = (new Vector3(original.X * cos - original.Y * sin, original.X * sin + original.Y * cos, 0 ),
                list[i].Item2);
        }
    }
}
