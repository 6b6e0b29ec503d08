/*
 * Animates a palette-swapped satyr bandit on the client. EntityInitialize checks that the base
 * SPAC set exists, reads palette_row, loads the palette copy and builds a state machine mapping
 * State 0 to 2 onto idle, walk and attack. The die animation has no transition and is entered only
 * through SetState, from animation message 3 or from OnKilled. Death effects use the same palette
 * path and row as the animations.
 */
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
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using static Calratec.Combat.DeathHelper;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

[ControllerParameter("palette_row", 0)]
public class SatyrBarbarianController : AbstractController
{
    private static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet(
        "media/sprites/creatures/hostiles/goblin_bandit2/new-goblin-med-death", 48, 48);

    private static readonly DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30f,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new Vector3(0f, 11f, 6f),
        MinFrames = 1,
        MaxFrames = 1,
        RollFrame = 1
    };

    private static readonly string PalettePath = "media/sprites/creatures/hostiles/goblin_bandit2/satyr_palette";

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    private int _paletteRow;

    public override void EntityInitialize()
    {
        // Only the existence of the base set is checked; the palette copy loaded after it replaces
        // this value.
        var animations = SpacDataBase.GetSpacOrNull("satyr_bandit_animations");
        if (animations == null)
        {
            throw new EntityInitializeException();
        }

        // The default 0 matches the ControllerParameter attribute above.
        _paletteRow = Parameters.GetInt("palette_row", 0);
        animations = SpacCopyManager.GetPaletteVersion("satyr_bandit_animations", PalettePath, _paletteRow);

        // Die has no transition, so no State value selects it.
        _animationStateMachine = new EntitySpacAnimationStateMachine(animations, new State[]
        {
            new("idle"),
            new("walk"),
            new("attack", false),
            new("die", false),
        }, new Transition[]
        {
            new("*", "idle", () => State == 0),
            new("*", "walk", () => State == 1),
            new("*", "attack", () => State == 2),
        });

        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        Entity.GravityScale = 1.5f;
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        if (currentState.StateName == "walk")
        {
            // Walk playback is 1.0 at a speed of 81, for example 1.35 units walked per 1/60 step.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 81f;
        }
        else if (currentState.StateName == "attack")
        {
            // Attack plays at a fixed 1.3, independent of movement.
            currentState.TimeScale = 1.3f;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    #region Render

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    #endregion

    #region Events

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Message 3 switches to the die animation but leaves State unchanged, and base still
        // receives the message.
        if (animation == 3)
        {
            _animationStateMachine.SetState("die", false);
        }

        base.ReceiveEntityAnimationMessage(animation);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0f)
        {
            return;
        }
        // The hurt sound is skipped for hits of 1 or less and for killing blows.
        if (damageResult.TotalDamageTaken > 1f && Entity.Health - damageResult.TotalDamageTaken > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/Satyr/medium/satyr_medium_hurt");
        }
        base.OnDamaged(damageResult);
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        return true;
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Die is set first, so the state machine passed to the death handler is already in it.
        _animationStateMachine.SetState("die", false);

        // The same PalettePath and _paletteRow used for the animations are passed, with Small size
        // and 2f.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null,
            CreatureDeathHandler.Size.Small, PalettePath, _paletteRow, 2f);

        Entity.EmitSoundOneShot("event:/hits/destruction/gore");
        Entity.EmitSoundOneShot("event:/creature/Satyr/medium/satyr_medium_die");

        return OnKilledBehaviour.PlayedCustomSound;
    }

    #endregion
}
