/*
 * Runs a skeleton archer in a normal or ashen variant, chosen by the "is_ashen" parameter, which
 * selects both the animation spac and the parts sheet. The inherited State steps the bow through
 * grab_arrow (2), load_arrow (3), draw_bowstring (4) and shoot_arrow (5), with 0 for idle and 1
 * for walk. Walking also plays tile-based footsteps. Death plays a skeleton sound and scatters
 * parts, using arguments built per instance in EntityInitialize.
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

public class SkeletonArcherController : AbstractController
{
    /// <summary>
    /// Both variant part sheets are loaded once with the class, and each instance picks one in
    /// EntityInitialize.
    /// </summary>
    private static readonly SpriteSheet NormalPartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/skeleton_ranger/skeletonranger_parts", 32, 32);
    private static readonly SpriteSheet AshenPartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/skeleton_ranger/skeletonranger_parts_ash", 32, 32);

    /// <summary>
    /// This is an instance field rather than static because its parts sheet depends on this
    /// entity's is_ashen parameter.
    /// </summary>
    private DeathHelper.DeathPartsArgs DeathPartsArgs;

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private TileBasedFootstepHandler _footstepHandler = null!;

    public override void EntityInitialize()
    {
        var isAshen = Parameters.GetBool("is_ashen", false);

        var spac = Database.SpacDataBase.GetSpacOrCrash(isAshen ? "skeleton_ranger_ash_animations" : "skeleton_ranger_animations");

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle", true),
                new State("walk", true, null, 1, false),
                new State("grab_arrow"),
                new State("load_arrow"),
                new State("draw_bowstring"),
                new State("shoot_arrow"),
                new State("shoot_arrow_blend")
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("walk", "grab_arrow", () => State == 2, blend: "shoot_arrow_blend"),
                new Transition("*", "grab_arrow", () => State == 2),
                new Transition("*", "load_arrow", () => State == 3),
                new Transition("*", "draw_bowstring", () => State == 4),
                new Transition("*", "shoot_arrow", () => State == 5)
            ]
        );

        _animationStateMachine.SetState("idle");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _footstepHandler = new TileBasedFootstepHandler(22F);

        // MaxFrames of 7, RandomizeFrames off and a null RollFrame set these parts apart from the
        // fallen controllers' settings.
        DeathPartsArgs = new DeathHelper.DeathPartsArgs
        {
            PartsSpriteSheet = isAshen ? AshenPartsSpriteSheet : NormalPartsSpriteSheet,
            BaseVelocity = 30,
            DrawNonRollParticlesVertically = false,
            DrawRollParticlesVertically = true,
            VerticalParticleOffset = new Vector3(0, 7, 6),
            MaxFrames = 7,
            RandomizeFrames = false,
            RollFrame = null
        };
    }

    public override void Update(GameTime gameTime)
    {
        var animation = _animationStateMachine.CurrentState;

        // At a DistanceWalked / Fdt of 26.94, the walk plays at 26.94 / 53.88 = 0.5x. Footsteps
        // are requested every frame while State is 1, and the handler built with 22 in
        // EntityInitialize controls their spacing.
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
        // There is no dead flag here, so each OnKilled call plays the sound and spawns the parts.
        Entity.EmitSoundOneShot("event:/creature/skeletons/skeleton_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs, CreatureDeathHandler.Size.Large);

        return OnKilledBehaviour.PlayedCustomSound;
    }
}
