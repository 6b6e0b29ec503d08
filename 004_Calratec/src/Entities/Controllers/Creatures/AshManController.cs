/*
 * Drives the client-side presentation of a creature that can carry another entity. State selects
 * the idle, walk or run animation, and states 2 and 3 share the run animation at different
 * reference speeds. In state 4, Update steps a short lifting animation whose index reads two
 * offset tables, moving CarryingOffset from in front of the creature to above it; in other states
 * the offset is held at a fixed default. Death spawns parts from the sprite sheet named by the
 * controller parameter, projectile hits throw a shard, and critical hits are made lethal.
 */
using System;
using System.Numerics;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec.Entities.Controllers.Creatures;

/// <summary>
/// Declares the potman_parts sprite sheet that EntityInitialize reads from Parameters.
/// </summary>
[ControllerParameter(typeof(SpriteSheet), "potman_parts")]
public class AshManController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private SpriteSheet _potmanParticleSheet = null!;

    /// <summary>
    /// Indexed by the lifting animation's current index; both tables have eight entries to match
    /// its eight frames. Horizontal factors fade from 0.7 to 0 while heights rise to 17 and settle
    /// at 15.
    /// </summary>
    private readonly float[] _liftingHorizontalOffsets = { 0.7f, 0.7f, 0.7f, 0.7f, 0.6f, 0, 0, 0 };
    private readonly float[] _liftingVerticalOffsets = { 0, 0, 1, 4, 11, 17, 17, 15 };
    /// <summary>
    /// Eight frames at 0.07 seconds each, about 0.56 seconds for one pass.
    /// </summary>
    private FrameAnimation _liftingAnimation = new([0, 1, 1, 2, 3, 4, 4, 5], 0.07f);
    
    public override void EntityInitialize()
    {
        _potmanParticleSheet = Parameters.GetSprite("potman_parts");
        var spac = SpacDataBase.GetSpacOrCrash("potman_new_animations");
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, 
            [
                new ("idle", true),
                new ("walk", true),
                new ("run", true)
            ],
            [
                new ("*", "idle", () => State == 0, ""),
                new ("*", "walk", () => State == 1, ""),
                new ("*", "run", () => State is 2 or 3, ""),
            ]);
        _animationStateMachine.SetState("idle", false);
        
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        // Initial carry offset, replaced by the first Update.
        Entity.CarryingOffset = new Vector3(0, 3, 15);
    }

    public override void Update(GameTime gameTime)
    {
        ISpacAnimationState currentState = _animationStateMachine.CurrentState;

        if (State == 1)
        {
            // State 1 scales walk by movement: 60 units per second times 1.2 gives 1.2. Idle
            // gets no scaling here.
            currentState.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 60 * 1.2f);
        }
        else if (State == 2)
        {
            // States 2 and 3 both play the run animation, at normal rate for 76 and 100 units/s
            // respectively, each then scaled up by 1.2.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 76 * 1.2f;
        }
        else if (State == 3)
        {
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 100 * 1.2f;
        }
        
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        if (Entity.Controller.State == 4)
        {
            // The lift animation advances before the carried check, so it keeps stepping even with
            // nothing carried.
            _liftingAnimation.Update(Entity.Fdt);
            if (Entity.CarriedEntity == null) 
                return;

            Vector2 shapeSize =
                new Vector2(Entity.Shape.BoundingBox.Width, Entity.Shape.BoundingBox.Height);
            Vector2 carriedEntityShapeSize = new Vector2(Entity.CarriedEntity.Shape.BoundingBox.Width,
                Entity.CarriedEntity.Shape.BoundingBox.Height);
            Vector2 lookDirection = Entity.Direction.DirectionToOrthonormalVector();
            // Squaring the direction componentwise picks the matching axis of the averaged sizes:
            // facing (1, 0) with widths 16 and 12 gives 14, the distance between centres when the
            // two boxes touch.
            float distanceBetweenEntities = Vector2.Dot(lookDirection * lookDirection, (shapeSize + carriedEntityShapeSize) / 2);
            // At factor 0.7 that example gives 9.8 units ahead; the last three frames have factor
            // 0, putting the carried entity straight over the carrier.
            Vector2 horizontalOffset = lookDirection * distanceBetweenEntities * _liftingHorizontalOffsets[_liftingAnimation.CurrentIndex];

            // Y adds half the mesh's Z offset, and Z takes the height from the vertical table.
            Entity.CarryingOffset = new Vector3(
                horizontalOffset.X,
                horizontalOffset.Y + Entity.MeshOffset.Z / 2,
                _liftingVerticalOffsets[_liftingAnimation.CurrentIndex]
            );
        }
        else
        {
            // Outside state 4 the carried entity sits at height 15 with no forward offset.
            Entity.CarryingOffset = new Vector3(0, Entity.MeshOffset.Z / 2, 15);
        }

        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void OnServerSetState(int state)
    {
        State = state;
        if (state == 4)
        {
            // Entering the lift stops the creature in place.
            Entity.Velocity = Vector3.Zero;
        }
        base.OnServerSetState(state);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/potman/potman_die");
        Entity.EmitSoundOneShot("event:/hits/destruction/pot_smash", 0.8f, 0.6f);
        
        DeathHelper.SpawnDeathParts(Entity, info.DamageResult, 
            particleSheet: _potmanParticleSheet, numParticles: 8, particleOffset: new Vector3(0, 7, 6));
        
        return OnKilledBehaviour.PlayedCustomSound;
    }
    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        // spawn some pot shards, yeah.
        for (int i = 0; i < 1; i++)
        {
            Random random = new Random();
            // The shard flies at 60 to 90 units/s in a random direction and takes a random frame
            // from 2 to 9 of the debris sheet.
            var velocity = random.NextFloat(60, 90);

            var potShardDrawable = new Drawable
            {
                Color = Entity.Color.ToVector4(),
                Sprite = DorleZa.Shared.Content.SpriteSheet("media/particles/debris/pot_parts", 32, 32),
                Frame = random.Next(2, 10),
                Offset = new Vector3(0, 4, 0)
            };
            // Spawned where the entity will be one frame ahead.
            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity * Entity.Fdt,
                ParticleHelper.GetRandomDirectionVelocity(velocity, 60, 100), ref potShardDrawable, 1f);
        }
        return true;
    }
    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.DamageVfx.Type == DamageVfxType.Crit)
        {
            // A critical hit is raised to just over current health, so any crit kills: at Health 5
            // it becomes 5.01.
            damageResult.TotalDamageTaken = Entity.Health + 0.01f;
        }
        
        base.OnDamaged(damageResult);
    }
}
