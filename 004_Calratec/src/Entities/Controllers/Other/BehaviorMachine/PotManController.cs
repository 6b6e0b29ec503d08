/*
 * Drives the client-side look and sound of a pot-carrying creature from the integer State the
 * server sends. EntityInitialize loads a SPAC animation set and builds a state machine whose
 * transitions pick an animation from State: 0 idle, 1 walk, 2 run, 3 throw, 4 pickup, 5
 * idle_still. Each Update scales walk and run playback to the current speed, faces the animation
 * along the entity's 8-way direction, and recomputes CarryingOffset. In State 4 a nine-step
 * lifting animation indexes two offset tables; in any other State a fixed raised offset is used.
 * Death, projectile hits and VFX messages play sounds, spawn particles or toggle the Ghost flag.
 */
using System;
using BM;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities.Controllers.Enemies;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Combat;
using EnemyUtil = BehaviorMachine.EnemyUtil;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

[ControllerParameter(typeof(SpriteSheet), "potman_parts")]
public class PotManController : AbstractController
{
    /// <summary>
    /// Both tables have nine entries, one per step of _liftingAnimation's frame list, and are read
    /// at its CurrentIndex, so their lengths must match that list. The horizontal entry scales the
    /// combined half-size along the facing axis and the vertical entry becomes the Z height; at
    /// step 4 that is 0.6 and 14.
    /// </summary>
    private readonly float[] _liftingHorizontalOffsets = { .7f, .7f, .7f, .7f, .6f, 0f, 0f, 0f, 0f };
    private readonly float[] _liftingVerticalOffsets = { 0f, 0f, 3f, 6f, 14f, 22f, 23f, 21f, 19f };
    private readonly FrameAnimation _liftingAnimation = new(new[] { 0, 1, 1, 2, 3, 4, 4, 5, 6 }, .07f, false);

    /// <summary>
    /// Assigned in EntityInitialize, which must run before Update or BeforeRender.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private SpriteSheet _potmanParticleSheet = null!;

    public override void EntityInitialize()
    {
        _potmanParticleSheet = Parameters.GetSprite("potman_parts");

        // A missing animation set aborts initialization by throwing.
        var potAnimations = SpacDataBase.GetSpacOrNull("potman_new_animations");
        if (potAnimations == null)
        {
            throw new EntityInitializeException();
        }

        _animationStateMachine = new EntitySpacAnimationStateMachine(potAnimations, new State[]
        {
            new("idle"),
            new("run"),
            new("walk"),
            new("pickup", false),
            new("throw", false),
            new("idle_still", false),
        }, new Transition[]
        {
            new("*", "run", () => State == 2),
            new("*", "walk", () => State == 1),
            new("*", "idle", () => State == 0),
            new("*", "pickup", () => State == 4),
            new("*", "throw", () => State == 3),
            new("*", "idle_still", () => State == 5),
        });

        // Render setup order matters: Args is reset to the defaults first, and the entity offset
        // is then applied on top of them.
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        if (currentState.StateName == "walk")
        {
            // DistanceWalked divided by Fdt is a speed, so playback is 1.2 at a speed of 60; for
            // example 1 unit walked in 1/60 gives 60, and 60 / 60 × 1.2 = 1.2. Run uses 76 as its
            // reference speed.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60f * 1.2f;
        }
        else if (currentState.StateName == "run")
        {
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 76f * 1.2f;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        if (State == 4)
        {
            // The lift steps forward only while picking up, and it advances even before anything
            // is carried.
            _liftingAnimation.Update(Entity.Fdt);

            if (Entity.CarriedEntity == null)
            {
                // With nothing carried, the method ends here.
                return;
            }

            var entitySize = new Vector2(Entity.Shape.BoundingBox.Width, Entity.Shape.BoundingBox.Height);
            var carriedSize =
                new Vector2(Entity.CarriedEntity.Shape.BoundingBox.Width,
                    Entity.CarriedEntity.Shape.BoundingBox.Height);

            // Squaring the direction component-wise gives an axis mask; for (1,0), the dot product
            // keeps only the averaged widths. For example, widths 16 and 12 give 14, and at step 0
            // the offset is 14 × 0.7 = 9.8 along X.
            var visualDirection = Entity.Direction.DirectionToOrthonormalVector();
            var size = Vector2.Dot(visualDirection * visualDirection, (entitySize + carriedSize) / 2f);
            var horizontalOffset = visualDirection * size * _liftingHorizontalOffsets[_liftingAnimation.CurrentIndex];

            // If no directional offset is found, CarryingOffset keeps its previous value.
            if (EnemyUtil.TryGetDirectionalOffset(Entity, "potman_carrying_offset", out var potOffset))
            {
                // Half the rendering offset's Y plus 0.1 is added to Y and subtracted from Z,
                // along with the stored offset's Z minus its Y.
                var offsetY = _animationStateMachine.Args.Offset.Y / 2f + 0.1f;
                var potmanOffset = new Vector3(horizontalOffset.X, horizontalOffset.Y,
                    _liftingVerticalOffsets[_liftingAnimation.CurrentIndex]);
                Entity.CarryingOffset = potmanOffset + new Vector3(potOffset.X, offsetY, -offsetY + potOffset.Z -
                    potOffset.Y);
            }
        }
        else
        {
            // Restarting outside the pickup state makes every new pickup begin at step 0.
            if (_liftingAnimation.CurrentIndex != 0)
            {
                _liftingAnimation.Restart();
            }

            if (EnemyUtil.TryGetDirectionalOffset(Entity, "potman_carrying_offset", out var potOffset))
            {
                var offsetY = _animationStateMachine.Args.Offset.Y / 2f + 0.1f;
                // Z 19 with no horizontal offset equals the last step of both lifting tables, so
                // the carried entity stays where the lift ended.
                var potmanOffset = new Vector3(0f, 0f, 19f);
                Entity.CarryingOffset = potmanOffset + new Vector3(potOffset.X, offsetY, -offsetY + potOffset.Z -
                                                                       potOffset.Y);
            }
        }

        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void OnServerSetState(int state)
    {
        State = state;

        if (state == 4)
        {
            // Entering pickup stops the creature. State is stored first so the next Update already
            // takes the lifting branch.
            Entity.Velocity = Vector3.Zero;
        }

        base.OnServerSetState(state);
    }

    #region Events

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/potman/potman_die");
        Entity.EmitSoundOneShot("event:/hits/destruction/pot_smash", 0.8f, 0.6f);
        // Eight death parts are spawned from the potman_parts sprite sheet.
        DeathHelper.SpawnDeathParts(Entity, info.DamageResult, 30f, _potmanParticleSheet, 8,
            new Vector3(0f, 4f, 6f));
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        for (var i = 0; i < 1; i++) //hardcoded loop
        {
            const float possibleOffset = 4f;
            var rand = new Random();
            // The random speed is between 60 and 90, and Next(2, 10) picks debris frames 2 through
            // 9.
            var velocity = RandomHelper.NextFloat(rand, 60f, 90f);
            var debrisDrawable = new Drawable
            {
                Color = Vector4.One,
                Sprite = Content.SpriteSheet("media/particles/debris/pot_parts", 32, 32),
                Frame = rand.Next(2, 10),
                Offset = new Vector3(0f, possibleOffset, 0f),
            };

            // The particle spawns where the entity will be after one more frame of its current
            // velocity.
            ParticleHelper.SpawnBouncyPushableParticle(
                Entity.Position + (Entity.Velocity * Entity.Fdt),
                ParticleHelper.GetRandomDirectionVelocity(velocity, 60f, 100f),
                ref debrisDrawable, 1f, -1f, -1f,
                120f);
        }

        return true;
    }

    /// <summary>
    /// This override has an empty body and does not call base.OnDamaged.
    /// </summary>
    public override void OnDamaged(DamageResult damageResult)
    {
    }

    #endregion

    #region Render

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    #endregion

    #region Messages

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case PotManStates.VfxDestroyed:
                // The two handled messages return early, so base only sees other VFX codes.
                Entity.MaskRef.RemoveFlag(Component.Ghost);
                return;
            case PotManStates.VfxUnDestroyed:
                Entity.MaskRef.SetFlag(Component.Ghost);
                return;
        }

        base.ReceiveEntityVfxMessage(vfx);
    }

    #endregion
}
