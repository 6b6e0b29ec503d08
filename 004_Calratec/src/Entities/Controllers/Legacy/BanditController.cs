/*
 * Controls a basic bandit enemy through integer states, with the hooks shown here covering setup,
 * targeting, contact damage, death sound and projectile hits. VerifyTargetAndSetDestination turns
 * the bandit toward its aggro target. OnEntityCollision deals slash damage and knockback within a
 * short window, and OnProjectileHit can retarget the bandit while spawning blood and a sound.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Drawable = Calratec.Graphics.Drawable;

namespace Calratec.Entities.Controllers.Legacy;

internal class BanditController : AbstractController
{
    /// <summary>
    /// Shared draw offset for the living sprite sheets; the death sheet uses Vector2.Zero instead.
    /// </summary>
    private static readonly Vector2 DefaultSpriteSheetOffset = new(0f, -14f);

    private static readonly SpriteSheet IdleSpriteSheet =
        Content.SpriteSheet("media/sprites/creatures/hostiles/bandit1/idle", 48, 48, DefaultSpriteSheetOffset);

    private static readonly SpriteSheet RunSpriteSheet =
        Content.SpriteSheet("media/sprites/creatures/hostiles/bandit1/run", 48, 48, DefaultSpriteSheetOffset);

    private static readonly SpriteSheet AttackKnifeSpriteSheet = Content.SpriteSheet(
        "media/sprites/creatures/hostiles/bandit1/attack_knife", 48, 48,
        DefaultSpriteSheetOffset);

    private static readonly SpriteSheet DeathSheet = Content.SpriteSheet(
        "media/sprites/creatures/hostiles/bandit1/dead_body", 48, 48, Vector2.Zero);

    private static readonly SpriteSheet BloodSheet = Content.SpriteSheet(
        "media/particles/blood2", 16, 16);

    private Vector2 _destination;

    private DorleZa.Shared.Graphics.FrameAnimation _attackAnimation = new(0.4f, new[] { 0, 1 }, true);

    private DorleZa.Shared.Graphics.FrameAnimation _runningAnimation = new(new[] { 0, 1, 2, 3, 4, 5 }, 8f, true);

    private DorleZa.Shared.Graphics.FrameAnimation _idleAnimation =
        new(new[] { 0, 0, 1, 1, 1, 0, 0 }, 0.75f, true);

    /// <summary>
    /// Unlike the brute, there are no cooldown or throw states, and JustDied and Dead are separate
    /// values.
    /// </summary>
    private static class ControllerStates
    {
        public const int Idle = 0;
        public const int Startled = 1;
        public const int Aggroed = 2;
        public const int Attacking = 3;
        public const int AttackCooldown = 4;
        public const int JustDied = 5;
        public const int Dead = 6;
    }

    /// <summary>
    /// Every bandit, including a newly initialized one, starts in Idle.
    /// </summary>
    public override void EntityInitialize()
    {
        State = ControllerStates.Idle;
    }

    /// <summary>
    /// Returns false and changes nothing when there is no aggro target; otherwise it stores the
    /// target's ground position and turns the bandit to face it.
    /// </summary>
    private bool VerifyTargetAndSetDestination()
    {
        if (Entity.TargetOfAggro == null)
        {
            return false;
        }

        _destination = Entity.TargetOfAggro.Position2;
        Entity.Direction = (_destination - Entity.Position2).ToFloatDirection();

        return true;
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;

        // Damage lands only in AttackCooldown while Timer is below 0.25.
        if (State == ControllerStates.AttackCooldown && Timer is < 0.25f)
        {
            // Another bandit is never damaged by contact; this branch returns true, while every
            // other path returns false.
            if (otherEntity.Controller is BanditController)
            {
                return true;
            }

            var result =
                SharedCombatHandler.CalculateAndApplyDamage(Entity, otherEntity,
                    new DamageTypesArray(0, 0, 5, 0, 0, 0, 0, 0, 0), Entity.Position, thisOldVelocity, DamageSourceType.EntityMeleeHit,
                    DamageVfxType.Slash);

            if (result.Item1 <= 0)
            {
                return false;
            }

            // This overload takes 160 and 0.1 as extra knockback arguments and pushes the victim
            // straight away from the bandit, ignoring resistance.
            SharedCombatHandler.ApplyKnockbackWithoutResist(otherEntity, 160, 0.1f,
                Vector2.Normalize(otherEntity.Position2 - Entity.Position2));
        }

        return false;
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/bandit/human_death", 1, 1);

        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        // Only damaging projectiles retarget the bandit, turning it on the caster who owns
        // the spell.
        if (GameState.ProjectileSystem.Mask[id].HasFlags(ProjectileMask.Damage))
        {
            var otherEntity = GameState.ProjectileSystem.Cast[id].Spell.Owner;

            Entity.TargetOfAggro = otherEntity;
        }

        var newParticle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[newParticle] = ParticleMasks.Drawable;
        ParticleSystem.General[newParticle].MaxLifeLength = 300;
        // Unlike the brute's blood, Z is left at the entity's own position rather than set to its
        // floor height.
        ParticleSystem.Position[newParticle].Vector = Entity.Position;
        ParticleSystem.Position[newParticle].Angle = 0;
        ParticleSystem.Drawable[newParticle] = new Drawable
        {
            Vertical = false,
            SortOffset = -16,
            Offset = new Vector3(0, 0.1f, 0),
            Color = Vector4.One,
            Frame = Globals.ParticleRandom.Next(0, 10),
            Sprite = BloodSheet
        };

        // The sound plays on every hit, whether or not the projectile was damaging.
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/impact/impact_flesh", 1, 1);

        return true;
    }
}
