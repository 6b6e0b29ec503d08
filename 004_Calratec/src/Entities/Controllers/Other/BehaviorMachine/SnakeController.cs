/*
 * Animates a snake in a normal or lava skin, chosen by the is_lava_snake parameter, and plays its
 * bite effect and death feedback. EntityInitialize picks the collection, builds a two-state
 * idle/slither machine and sets the render args the other methods use. Update sets the slither
 * speed from movement and advances the machine, and BeforeRender draws it. The lava skin is
 * requested from SpacCopyManager under the key lava_snake, with CreateLavaSnakeSpac as its
 * builder. That builder copies the normal animations with swapped sprite sheets.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

using BM = global::BehaviorMachine;

[ControllerParameter("is_lava_snake", false)]
public class SnakeController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    
    public override void EntityInitialize()
    {
        var isLavaSnake = Parameters.GetBool("is_lava_snake", false);
        // The lava branch goes through the skin cache with CreateLavaSnakeSpac as the factory. The
        // normal branch uses GetSpacOrCrash instead of the null check other controllers use.
        var animationCollection = isLavaSnake ? SpacCopyManager.GetCachedSkin("lava_snake", CreateLavaSnakeSpac) : SpacDataBase.GetSpacOrCrash("snake_animations");
        _animationStateMachine = new EntitySpacAnimationStateMachine(animationCollection,
        [
            new State("idle", true),
            new State("slither", true)
        ], [
            new Transition("*", "idle", () => State == (int)CreatureState.Passive),
            new Transition("*", "slither", () => State is (int)CreatureState.Aim or (int)CreatureState.Walking)
        ]);
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        // With a ratio of 76, Walking gives 76/38 = 2.0 and Aim gives 76/70 ≈ 1.09. Passive leaves
        // TimeScale unchanged.
        switch (State)
        {
            case (int)CreatureState.Walking:
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 38;
                break;
            case (int)CreatureState.Aim:
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 70;
                break;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore_small");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/snakes/snake_die");
        
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Medium);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0:
            {
                // The bite is skipped when TryGetDirectionalOffset finds no snake_bite_vfx offset,
                // but base still receives the message afterwards.
                if (BM.EnemyUtil.TryGetDirectionalOffset(Entity, "snake_bite_vfx", out var offset))
                {
                    var dirInt = Entity.Direction.DirectionTo8IntDirection();
                    // Direction indices 3, 4 and 5 flip the sprite. The rotation is the facing
                    // angle minus π/2, and the looked-up offset positions it.
                    var flip = dirInt is 3 or 4 or 5;
                    VfxPlayer.PlaySpacAnimation("vfx_bite", "bite", Entity, new SpacRenderingArgs
                    {
                        Scale = 0.5f,
                        Is3D = false,
                        Horizontal3DPlane = true,
                        TintColor = Vector4.One,
                        AllowAngleOverride = false,
                        Angle =  Entity.Direction.DirectionToAngle() - MathHelper.PiOver2,
                        Flip = flip,
                        Offset = offset
                    });
                }

                break;
            }
        }
        
        base.ReceiveEntityVfxMessage(vfx);
    }

    private static Spac CreateLavaSnakeSpac()
    {
        // Starts from the same snake_animations data as the normal skin, so state names and timing
        // stay shared.
        Spac spac = SpacDataBase.GetSpacOrCrash("snake_animations");
        string path = "media/sprites/creatures/hostiles/snake1/";
        SpriteSheet swaddleSheet = Content.SpriteSheet(path + "lavasnakeidle", 48, 48);
        SpriteSheet onSheet = Content.SpriteSheet(path + "lavasnakeslither", 48, 48);
        // The array order is the idle sheet first and the slither sheet second.
        // GetCopyWithOtherSpriteSheets receives them in that order, so the copy keeps the
        // snake_animations data with these sheets loaded at 48, 48.
        SpriteSheet[] newSpriteSheets = [ swaddleSheet, onSheet ];
        return spac.GetCopyWithOtherSpriteSheets(newSpriteSheets);
    }
}
