/*
 * Drives a bandit brute enemy through integer states, with setup, combat, death, hit and throw
 * handling shown here. Throw parameters are read from the controller's parameters on initialize
 * and again on every clone. A throw runs in two calls: StartThrow spawns a doodad, attaches it to
 * the brute and places it using offset tables picked by direction and frame, and Throw later
 * launches it. The launch is aimed at the aggro target when there is one, and otherwise uses the
 * strength that VerifyTargetAndSetDestination derives from distance. _thrownEntity links these
 * calls with OnDamaged, which drops the doodad and enters a timed cooldown if the brute is hurt
 * mid-throw.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Database.Doodad;
using Calratec.Graphics;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy
{
    /// <summary>
    /// Each declared default matches the fallback passed to Parameters.GetDouble in
    /// EntityInitialize, so the two should change together.
    /// </summary>
    [ControllerParameter("throwStartTime", 4.0)]
    [ControllerParameter("throwTimer", 0.0)]
    [ControllerParameter("throwTimeWindow", 2.0)]
    internal class BanditBruteController : AbstractController
    {
        public readonly SpriteSheet GroundPoundSheet = Content.SpriteSheet(
            "media/sprites/creatures/hostiles/brute1/attack_ground_pund", 48, 48);

        public readonly SpriteSheet IdleSheet = Content.SpriteSheet(
            "media/sprites/creatures/hostiles/brute1/idle", 48, 48);

        public readonly SpriteSheet WalkSheet = Content.SpriteSheet(
            "media/sprites/creatures/hostiles/brute1/walk", 48, 48);

        public FrameAnimation GroundPoundUpAnimation = new(new[] { 0, 1, 2 }, 1 / 7.5f, false);

        public FrameAnimation IdleAnimation =
            new(new[] { 0, 0, 1, 1, 1, 0, 0 }, 0.75f, true);

        public FrameAnimation WalkAnimation =
            new(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, 3f, true);

        public readonly SpriteSheet ThrowSheet = Content.SpriteSheet(
            "media/sprites/creatures/hostiles/brute1/windup", 48, 48);

        private readonly SpriteSheet _deathSheet = Content.SpriteSheet(
            "media/sprites/creatures/hostiles/brute1/dead_body", 48, 48);

        /// <summary>
        /// Rows are chosen by the brute's integer facing direction and columns by the frame of
        /// _prepareThrowAnimation, whose five frames 0 to 4 match the five columns; StartThrow
        /// reads this to set the carried doodad's draw depth.
        /// </summary>
        private readonly float[][] _throwingDepthOffsets =
        [
            [0, 0, 0, 16, 16],
            [16, 16, 16, 16, 16],
            [0, 0, 0, 16, 16],
            [0, 0, 0, 16, 16]
        ];

        /// <summary>
        /// Indexed the same way as _throwingDepthOffsets; StartThrow copies the selected vector
        /// into Entity.CarryingOffset to place the carried doodad relative to the brute.
        /// </summary>
        private readonly Vector3[][] _throwingOffsets =
        [
            [
                new Vector3(2, 0, 4f),
                new Vector3(6, -4, 8f),
                new Vector3(7, -5, 16f),
                new Vector3(-3, -6, 24f),
                new Vector3(-10, -5, 24f)
            ],
            [
                new Vector3(-4, 6, 6f),
                new Vector3(-5, 4, 14f),
                new Vector3(-11, 1, 22f),
                new Vector3(-12, -4, 26f),
                new Vector3(-5, -6, 28f)
            ],
            [
                new Vector3(-2, 0, 4f),
                new Vector3(-6, -4, 8f),
                new Vector3(-7, -5, 16f),
                new Vector3(3, -6, 24f),
                new Vector3(10, -5, 24f)
            ],
            [
                new Vector3(8, -4, 4f),
                new Vector3(7, -4, 7f),
                new Vector3(13, 0f, 20f),
                new Vector3(14, 4, 27f),
                new Vector3(8, 8, 33f)
            ]
        ];

        private DorleZa.Shared.Graphics.FrameAnimation _attackAnimation =
            new(0.3f, new[] { 3, 4, 5 });

        private DorleZa.Shared.Graphics.FrameAnimation _runningAnimation = new(new[] { 1, 2, 1, 0 }, 8f, true);

        private DorleZa.Shared.Graphics.FrameAnimation _prepareThrowAnimation =
            new(0.3f, new[] { 0, 1, 2, 3, 4 });

        private static readonly SpriteSheet BloodSheet = Content.SpriteSheet(
            "media/particles/blood2", 16, 16);

        private static readonly SpriteSheet SmashCracksSheet = Content.SpriteSheet(
            "media/sprites/smash_cracks", 32, 32);

        private double _cooldownTimer;

        private int _nextState;

        private double _throwStartTime;

        private double _throwTimer;

        private double _throwTimeWindow;

        /// <summary>
        /// Multiplier for Throw's fallback velocity; VerifyTargetAndSetDestination recomputes it
        /// and never lets it drop below 1.5.
        /// </summary>
        private float _throwingStrength = 1.5f;

        /// <summary>
        /// Set from the spawn in StartThrow and reset to null by Throw or by an interrupting
        /// OnDamaged.
        /// </summary>
        private EntityWrapper _thrownEntity;

        private Vector2 _destination;

        private double _timer;
        /// <summary>
        /// Vertical component added to the facing direction in Throw's fallback velocity, before
        /// scaling by 60 and the throwing strength.
        /// </summary>
        private const float ThrowingHeight = 2.0f / 3.0f;

        private static class ControllerStates
        {
            public const int Cooldown = -1;
            public const int Idle = 0;
            public const int Startled = 1;
            public const int Aggroed = 2;
            public const int Attacking = 3;
            public const int AttackCooldown = 4;
            public const int Throwing = 5;
            public const int ThrowCooldown = 6;
            public const int Dead = 10;
            public const int GroundPound = 11;
            public const int GroundPoundRecover = 12;
        }

        public override void EntityInitialize()
        {
            _throwStartTime = Parameters.GetDouble("throwStartTime", 4.0);
            _throwTimer = Parameters.GetDouble("throwTimer", 0.0);
            _throwTimeWindow = Parameters.GetDouble("throwTimeWindow", 2.0);
        }

        /// <summary>
        /// Returns false and changes nothing when there is no aggro target. Otherwise it faces the
        /// target and sets strength to the 3D distance divided by 16 and then by 4. At distance 160
        /// that gives 2.5, while at 64 it gives 1, which is raised to the 1.5 floor.
        /// </summary>
        private bool VerifyTargetAndSetDestination()
        {
            if (Entity.TargetOfAggro == null)
            {
                return false;
            }

            _destination = Entity.TargetOfAggro.Position2;

            Entity.Direction = (_destination - Entity.Position2).ToFloatDirection();

            _throwingStrength = ((Entity.TargetOfAggro.Position - Entity.Position).Length() / 16) / 4;

            if (_throwingStrength < 1.5)
            {
                _throwingStrength = 1.5f;
            }

            return true;
        }

        /// <summary>
        /// Enters the Cooldown state, recording how long to hold it and which state to resume;
        /// OnDamaged calls it with 2.5 and Aggroed.
        /// </summary>
        public void Cooldown(double time, int nextState)
        {
            State = ControllerStates.Cooldown;
            _cooldownTimer = time;
            _nextState = nextState;
        }

        public void StartThrow()
        {
            // Zero acceleration on the brute's general component stops its movement so the windup
            // plays in place.
            Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/bandit/stretch", 0.6f, .6f);

            State = ControllerStates.Throwing;
            // This is reset before the spawn, so even when the spawn fails and the method returns
            // early, State is already Throwing with a fresh timer.
            _throwTimer = 0;

            _thrownEntity = DoodadDatabaseManager.SpawnDoodad(
                Guid.Parse("b57a9322-cb44-42ff-8819-38b625e9ddf6"), Entity.System);

            // With no doodad, _thrownEntity stays null and a later Throw returns without doing
            // anything.
            if (_thrownEntity == null)
            {
                return;
            }

            _thrownEntity.AirFriction = 1;

            EntityManager.TryAttach(Entity, _thrownEntity);

            // Restarting returns the animation to its first frame, so the lookups below use column
            // 0 of each table.
            _prepareThrowAnimation.Restart();
            Entity.Frame = _prepareThrowAnimation.CurrentFrame;

            var direction = Entity.Direction.DirectionToIntDirection();
            _thrownEntity.DepthOffset = _throwingDepthOffsets[direction][Entity.Frame];
            Entity.CarryingOffset = _throwingOffsets[direction][Entity.Frame];
        }

        public void Throw()
        {

            if (_thrownEntity == null)
            {
                return;
            }

            // Fallback when there is no aggro target: the facing direction with ThrowingHeight as
            // Z, times 60 and _throwingStrength. At the 1.5 minimum strength every component is
            // multiplied by 90.
            var throwingVelocity = Entity.Direction.DirectionToVector2()
                .ToVector3Xyz(ThrowingHeight) * 60f * _throwingStrength;

            if (Entity.TargetOfAggro != null)
            {
                // With a target, the helper's first result replaces the fallback entirely. It
                // solves from the target's current position and velocity and the doodad's
                // position, under global gravity.
                throwingVelocity = ThrowHelper.CalculateThrow(Entity.TargetOfAggro.Position, Entity.TargetOfAggro.Velocity,
                    _thrownEntity.Position, 16, 160, 1, SharedGlobals.Gravity).Item1;
            }

            if (throwingVelocity.Z > 200)
            {
                throwingVelocity *= throwingVelocity.Z / 200;
                throwingVelocity.Z = 200;
            }

            // Clears the carry-time depth offset taken from _throwingDepthOffsets so the doodad
            // sorts normally in flight.
            _thrownEntity.DepthOffset = 0;

            Entity.Throw(throwingVelocity);

            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/long_swing", 0.8f, 1f);

            // Dropping the reference keeps OnDamaged from touching the doodad after release.
            _thrownEntity = null;
        }

        public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
            Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
        {
            overrideVelocity = default;
            // Contact damage lands only in AttackCooldown while _timer is under 0.25; outside that
            // window a collision does nothing here.
            if (State == ControllerStates.AttackCooldown && _timer < 0.25)
            {
                var result =
                SharedCombatHandler.CalculateAndApplyDamage(Entity, otherEntity,
                    new DamageTypesArray(0, 0, 0, 5, 0, 0, 0, 0, 0), Entity.Position, thisOldVelocity, DamageSourceType.EntityMeleeHit,
                    DamageVfxType.Blunt);

                // No knockback when the damage result is zero or less.
                if (result.Item1 <= 0)
                {
                    return false;
                }
                // Pushes the other entity straight away from the brute on the ground plane,
                // ignoring its resistance.
                SharedCombatHandler.ApplyKnockbackWithoutResist(otherEntity, 3f,
                    Vector2.Normalize(otherEntity.Position2 - Entity.Position2));
            }

            return false;
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/bandit/human_death", 1, 0.8f);

            return OnKilledBehaviour.PlayedCustomSound;
        }

        /// <summary>
        /// Leaves a flat blood decal at the brute's floor height, using a random frame 0 to 9 of
        /// the blood sheet, and plays an impact sound; the projectile id and spell are not read.
        /// </summary>
        public override bool OnProjectileHit(int id, CastSpell spell)
        {
            var newParticle = ParticleSystem.NewParticle();
            ParticleSystem.Mask[newParticle] = ParticleMasks.Drawable;
            ParticleSystem.General[newParticle].MaxLifeLength = 300;
            ParticleSystem.Position[newParticle].Vector = Entity.Position;
            ParticleSystem.Position[newParticle].Vector.Z = Entity.FloorHeight;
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

            SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/flesh_impact", 1, 1);

            return true;
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            // Damage whose source is the brute itself is refunded: the amount is added back to
            // health and zeroed on the result.
            if (Equals(damageResult.SourceEntity, Entity))
            {
                Entity.Health += damageResult.TotalDamageTaken;
                damageResult.TotalDamageTaken = 0;
                return;
            }

            // A hit during the throw windup cancels it. The doodad loses its depth offset and the
            // reference is dropped, the brute detaches, and after a 2.5 cooldown it resumes
            // Aggroed.
            if (State == ControllerStates.Throwing)
            {
                if (_thrownEntity != null)
                {
                    _thrownEntity.DepthOffset = 0;
                    _thrownEntity = null;
                }

                Entity.Detach();
                Cooldown(2.5, ControllerStates.Aggroed);
            }
        }

        public override AbstractController Clone(EntityWrapper entity)
        {
            // MemberwiseClone copies shallowly, so the offset arrays and other reference-typed
            // fields are shared with the prototype. The clone is then bound to the new entity and
            // rereads its throw parameters.
            var clone = (BanditBruteController)MemberwiseClone();

            clone.Entity = entity;
            clone.EntityInitialize();

            return clone;
        }
    }
}
