/*
 * Animates a master engineer by reusing the engineer animation data with the master sprite sheets
 * swapped in. The skin is obtained through SpacCopyManager.GetCachedSkin with
 * CreateMasterEngineerSpac as the builder. The machine maps State 0–2 to idle, walk and attack.
 * While walking, playback speed follows the distance actually walked. Animation message 3 switches
 * to attack directly. On death the remains come from a parts sprite sheet rather than the
 * animation frames.
 */
using Calratec.Combat;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using AnimationState = DorleZa.Shared.SpacSystem.State;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class MasterEngineerController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    /// <summary>
    /// Shared parts sheet used only by DeathPartsArgs below.
    /// </summary>
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/engineer/engineer_parts", 32, 32, Vector2.Zero);
    /// <summary>
    /// Death pieces from PartsSpriteSheet, rolling frames 0 through 7 with randomized frames.
    /// </summary>
    private static readonly DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30f,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new Vector3(0f, 7f, 6f),
        RandomizeFrames = true,
        RollFrames = [0, 1, 2, 3, 4, 5, 6, 7]
    };

    public override void EntityInitialize()
    {
        var spac = SpacCopyManager.GetCachedSkin("master_engineer", CreateMasterEngineerSpac);

        // Walk plays at 0.7 speed until Update overrides its time scale while walking.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new AnimationState("idle", loop: true),
            new AnimationState("walk", loop: true, timeScale: 0.7f),
            new AnimationState("attack")
        ], [
            new Transition("*", "idle", () => State == 0),
            new Transition("*", "walk", () => State == 1),
            new Transition("*", "attack", () => State == 2)
        ]);

        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        // Distance per frame divided by frame time gives a speed, and dividing by 54 makes 54
        // units per second play at scale 1. Moving 0.45 units in a 1/60 s frame gives 27 units per
        // second and scale 0.5. The scale changes only while State is 1 and walk is already
        // current, so another animation still playing keeps its own speed.
        if (State == 1 && _animationStateMachine.CurrentState.StateName == "walk") _animationStateMachine.CurrentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 54f;
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;

        base.OnDamaged(damageResult);

        if (damageResult.TotalDamageTaken > 1f && (Entity.Health - damageResult.TotalDamageTaken) > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/engineers/engineer_hurt");
        }
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Message 3 switches to attack at once without waiting for State to change. Every message,
        // including 3, is still passed to the base.
        if (animation == 3) _animationStateMachine.SetState("attack");

        base.ReceiveEntityAnimationMessage(animation);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        Entity.EmitSoundOneShot("event:/creature/engineers/engineer_die");
        // Passes no animation machine, the parts args and Size.None, so the death effect draws
        // from the parts sheet.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs, CreatureDeathHandler.Size.None);

        return OnKilledBehaviour.PlayedCustomSound;
    }

    /// <summary>
    /// Copies engineer_animations with three 48×48 master sheets replacing its own, in the order
    /// idle, attack, walk. EntityInitialize reaches it only through GetCachedSkin.
    /// </summary>
    private static Spac CreateMasterEngineerSpac()
    {
        var baseSpac = SpacDataBase.GetSpacOrCrash("engineer_animations");
        var basePath = "media/sprites/creatures/hostiles/engineer/";

        return baseSpac.GetCopyWithOtherSpriteSheets(
        [
            Content.SpriteSheet(basePath + "engineer_master_idle", 48, 48, Vector2.Zero),
            Content.SpriteSheet(basePath + "engineer_master_attack", 48, 48, Vector2.Zero),
            Content.SpriteSheet(basePath + "engineer_master_walk", 48, 48, Vector2.Zero)
        ]);
    }
}
