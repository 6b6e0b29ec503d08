/*
 * Runs a spear-throwing fallen whose animation follows the inherited State: 0 is idle, 1 is walk
 * and 2 is throw. Walking also plays tile-based footsteps, and death scatters parts from a static
 * spear parts sheet. EntityInitialize builds the state machine and footstep handler that Update
 * and BeforeRender use. There is no voice sound and no unload step.
 */
using Calratec.Combat;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.ZombieController.SkeletonArcher;

public class FallenSpearController : AbstractController
{
    /// <summary>
    /// Declared before DeathPartsArgs so that static initialization in declaration order hands it a
    /// loaded sheet.
    /// </summary>
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/new_fallen/fallen_spear_parts", 32, 32);

    private static readonly DeathHelper.DeathPartsArgs DeathPartsArgs = new DeathHelper.DeathPartsArgs
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new Vector3(0, 7, 6),
        RandomizeFrames = true,
        RollFrame = 7
    };

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private TileBasedFootstepHandler _footstepHandler = null!;
    private bool _isDead;

    public override void EntityInitialize()
    {
        var spac = Database.SpacDataBase.GetSpacOrCrash("fallen_spear_animations");

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle", true),
                new State("walk", true, null, 1, false),
                new State("throw")
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "throw", () => State == 2)
            ]
        );

        _animationStateMachine.SetState("idle");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _footstepHandler = new TileBasedFootstepHandler(22F);
    }

    public override void Update(GameTime gameTime)
    {
        var animation = _animationStateMachine.CurrentState;

        // This checks State rather than the animation name, so TimeScale is set on whatever state
        // is current when it runs. At a speed of 53.88 the walk plays at 1x, and at 26.94 it plays
        // at 0.5x. Footsteps are requested every walking frame, and the handler controls their
        // spacing.
        if (State == 1)
        {
            animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 53.88F;
            _footstepHandler.PlayFootstepSound(Entity, true, 1, 0.4F, 0.7F);
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Sounds and parts spawn on the first call only, while every call returns
        // PlayedCustomSound.
        if (!_isDead)
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            Entity.EmitSoundOneShot("event:/creature/zombie/zombie_die");
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs, CreatureDeathHandler.Size.None);
            _isDead = true;
        }

        return OnKilledBehaviour.PlayedCustomSound;
    }
}
