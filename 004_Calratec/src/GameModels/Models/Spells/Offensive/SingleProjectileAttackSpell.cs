/*
 * Client side of a single projectile spell, with optional homing and a stuck leftover after hits.
 * Cast gets its arguments from the shared code, always passing OnHit and passing OnUpdate only for
 * homing spells, then spawns the projectile with index 0. OnUpdate picks a target, turns the
 * projectile's angle and velocity toward it by a rate-limited step, and rebuilds the mesh
 * rotation. OnHit and the public LeaveStuckProjectile overload, which
 * MultipleProjectileAttackSpell also uses, spawn a fading particle copy of the projectile. This
 * happens only where the projectile struck nothing, or struck something immovable and not
 * damageable.
 */
using Shared;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity.Components;
using Shared.Entity;
using Shared.Data;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using StbTrueTypeSharp;
using Position = Calratec.Graphics.Position;
using General = Calratec.Graphics.General;
using Drawable = Calratec.Graphics.Drawable;
using Fade = Calratec.Graphics.Fade;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class SingleProjectileAttackSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedSingleProjectileAttackSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var entity = context.CastingEntity;
        var spellTypeArgs = (SingleProjectileSpellArgs)context.SpellTypeArgs;

        CastSpell.OnUpdateDelegate onUpdate = null;

        if (spellTypeArgs.IsHoming)
        {
            onUpdate = OnUpdate;
        }

        var args = SharedSingleProjectileAttackSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs,OnHit,onUpdate);
        var projectileArgs = args.Item1;
        var projectileParams = args.Item2;

        ClientProjectileFactory.CreateSingleProjectile(projectileSystem, entity, projectileArgs, projectileParams, 0);
    }

    private void OnUpdate(float dt, CastSpell spell, int projectileid)
    {
        SingleProjectileSpellArgs args = (SingleProjectileSpellArgs)spell.Context.SpellTypeArgs;
        // Homing stops once the projectile has lived HomingDuration; a null HomingDuration means
        // it homes for its whole life.
        if (null != args.HomingDuration && spell.System.General[projectileid].TimeLived >= args.HomingDuration)
        {
            return;
        }

        EntityWrapper target = null;

        // A caster that is not the player base entity homes on the cast's Target. The update is
        // skipped if there is no Target or it is not found in GameState.Entities.
        if (spell.Context.CastingEntity.BaseGuid != EntityIds.PlayerBaseEntityGuid)
        {
            if (!spell.Context.Target.HasValue)
            {
                return;
            }

            if (!GameState.Entities.TryGetValue(spell.Context.Target.Value, out target))
            {
                return;
            }
        }
        else
        {
            var position = spell.System.Position[projectileid];

            // For a player caster, the target is the first entity passing the filters within a
            // radius of 160 (10 * 16) around the projectile. The order comes from
            // GetEntitiesInCircleArea, so the target is not necessarily the nearest.
            foreach (var entityWrapper in spell.Context.CastingEntity.System
                         .GetEntitiesInCircleArea(position.Vector.ToVector2(), 10 * 16))
            {
                    // Candidates need the Position, Damageable and Killable components and must
                    // not be the player base entity.
                    if (!entityWrapper.Mask.HasFlags(Component.Position | Component.Damageable | Component.Killable))
                    {
                    continue;
                }

                if (entityWrapper.BaseGuid == EntityIds.PlayerBaseEntityGuid)
                {
                    continue;
                }
                
                 // Entities whose faction mask equals Player, None or PvpPlayerFaction are
                 // skipped. So are those whose collision group mask is exactly Destructible.
                 bool isHoleyPlayerFaction =
                 entityWrapper.FactionMask == FactionMask.Player
                 || entityWrapper.FactionMask == FactionMask.None
                 || entityWrapper.FactionMask == FactionMask.PvpPlayerFaction;
                
                
                if (isHoleyPlayerFaction)
                {
                    continue;
                }

                if (entityWrapper.CollisionGroupMask == CollisionMasks.Destructible)
                {
                    continue;
                }

                target = entityWrapper;
                break;
            }
        }
        

        if (null == target)
        {
            return;
        }


        ref var projectilePosition = ref spell.System.Position[projectileid];
        ref var velocity = ref spell.System.Velocity[projectileid];
        // The desired direction runs from the projectile to the target in the ground plane.
        // TurnDirection moves the current direction toward it with a step of HomingTurnRate * dt;
        // a rate of 2 at dt 0.016 gives 0.032.
        var targetDirection = (target.Position2 - projectilePosition.Vector.ToVector2()).ToFloatDirection();

        float theta = projectilePosition.Angle.AngleToDirection();

        float turnedTheta =
            targetDirection.TurnDirection(theta, args.HomingTurnRate * dt);
        projectilePosition.Angle = turnedTheta.DirectionToAngle();
        // Angle and velocity are both set from the turned direction, and the velocity is scaled by
        // ProjectileVelocity.
        velocity.Vector = turnedTheta.DirectionToVector3() * args.ProjectileVelocity;
        
        // For mesh-transformed projectiles, the matrix is rebuilt each update from the spell's
        // display data. Unless DoNotRotateMeshTransform is set, it is rotated about Y by the
        // negated new angle, so the model follows the turn.
        if (spell.System.Mask[projectileid].HasFlags(ProjectileMask.MeshTransform))
        {
            var projectileData =
                ProjectileDisplayDataBase.GetProjectileDisplayDataOrNull(
                    SpellDataBase.GetSpellOrMissing(spell.CastSpellArgs.SpellId).ProjectileDisplayId);
            if (null == projectileData)
            {
                return;
            }

            var meshtransform = projectileData.MeshTransform.Value;

            if (!projectileData.DoNotRotateMeshTransform)
            {
                var meshTransformWithRotation = Matrix.CreateRotationY(-projectilePosition.Angle);
                Matrix.Multiply(ref meshtransform, ref meshTransformWithRotation, out meshtransform);
            }

            spell.System.MeshTransform[projectileid] = new MeshTransformComponent()
            {
                Matrix = meshtransform,
            };
        }
    }

    private static void OnHit(ProjectileHitData data, CastSpell spell)
    {
        LeaveStuckProjectile(data, spell);
    }

    private static void LeaveStuckProjectile(ProjectileHitData data, CastSpell spell)
    {
        if (spell.Context.SpellTypeArgs is not SingleProjectileSpellArgs { PersistentProjectileTerrainHit: { } persistentProjectileArgs })
        {
            return;
        }

        LeaveStuckProjectile(data, spell, persistentProjectileArgs);
    }

    public static void LeaveStuckProjectile(ProjectileHitData data, CastSpell spell, PersistentProjectileTerrainHit persistentProjectileArgs)
    {
        // A hit on a movable victim never leaves a leftover. A hit with no victim, or on an
        // immovable victim without the Damageable component, does.
        if (null != data.Victim && !data.Victim.Immovable)
        {
            return;
        }

        bool CanSticK = true;

        if (null != data.Victim)
        {
            if (data.Victim.Mask.HasFlags(Component.Damageable))
            {
                CanSticK = false;
            }
        }

        if (!CanSticK)
        {
            return;
        }

        var projectileId = data.ProjectileId;
        var system = spell.System;
        // The leftover particle copies the projectile's position and angle, with Z shifted by a
        // random amount between -2 and 2 (16 * 0.125).
        int particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] = ParticleMasks.Drawable
                                        | ParticleMasks.Fade
                                        | ParticleMasks.MeshTransform;
        ParticleSystem.Position[particle] = new Position
        {
            Vector = system.Position[projectileId].Vector,
            Angle = system.Position[projectileId].Angle
        };
        ParticleSystem.Position[particle].Vector.Z += RandomHelper.NextFloat(Globals.ParticleRandom, -16 * 0.125f, 16 * 0.125f);

        
        // Color, frame and sort offset come from the projectile's drawable. The sprite is either
        // the projectile's own or the configured sprite sheet with its frame size.
        ref var projectileDrawable = ref system.Drawable[projectileId];
        var drawable = new Drawable
        {
            Color = projectileDrawable.Color,
            Frame = projectileDrawable.Frame,
            SortOffset = projectileDrawable.SortOffset,
            Offset = Vector3.Zero,
            Vertical = false
        };

        if (persistentProjectileArgs.UseProjectileSprite)
        {
            drawable.Sprite = projectileDrawable.Sprite;
        }
        else
        {
            drawable.Sprite = Content.SpriteSheet(persistentProjectileArgs.SpriteSheet,
                persistentProjectileArgs.SpriteSheetFrameWidth, persistentProjectileArgs.SpriteSheetFrameHeight);
        }

        ParticleSystem.Drawable[particle] = drawable;

        // Animated leftovers get an animation with RemoveOnFinish false, so the particle's
        // lifetime and fade decide when it goes away.
        if (persistentProjectileArgs.HasAnimation)
        {
            ParticleSystem.Mask[particle] |= ParticleMasks.Animated;
            ParticleSystem.Animation[particle] = new ParticleAnimation()
            {
                TimeScale = 1,
                AnimateBasedOnMovement = false,
                FrameAnimation = new FrameAnimation(persistentProjectileArgs.AnimationFrames,
                    persistentProjectileArgs.AnimationSecondsPerFrame, false),
                RemoveOnFinish = false
            };
        }

        // The mesh matrix scales by the projectile sprite's width on X and its height on Y and Z,
        // then rotates about Y by the negated projectile angle. The scale uses the projectile
        // sprite's size even when a different sheet is drawn.
        ParticleSystem.MeshTransform[particle] = new MeshTransformComponent();

        Matrix matrixWithRotation;
        Matrix.CreateRotationY(-system.Position[projectileId].Angle, out matrixWithRotation);
        Matrix matrixWithScale;

        int x = projectileDrawable.Sprite.SpriteWidth;
        var y = projectileDrawable.Sprite.SpriteHeight;

        Matrix.CreateScale(x, y, y, out matrixWithScale);
        Matrix.Multiply(ref matrixWithScale, ref matrixWithRotation, out ParticleSystem.MeshTransform[particle].Matrix);

        // The leftover has a MaxLifeLength of 12 (3 * 4) and fades out over 0.5 (30 / 60).
        ParticleSystem.General[particle] = new General
        {
            MaxLifeLength = 3 * 4,
            TimeScale = 1
        };

        ParticleSystem.Fade[particle] = new Fade
        {
            Type = Fade.FadeType.FadeOut,
            FadeTime = 30f / 60f
        };

        // The impact animation plays at the projectile's position, turned pi from the particle's
        // angle, with a depth offset of 16.
        if (persistentProjectileArgs.PlayBallistaHitVfx)
        {
            VfxPlayer.PlaySpacAnimation("vfx_arrow", "arrow_impact", system.Position[projectileId].Vector, new SpacRenderingArgs{Scale = 1,Is3D = true,Horizontal3DPlane = true,TintColor = Vector4.One,AllowAngleOverride = false,Angle = ParticleSystem.Position[particle].Angle + MathF.PI, DepthOffset=16},1f);
        }
    }
}
