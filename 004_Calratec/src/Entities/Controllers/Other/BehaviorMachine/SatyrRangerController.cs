/*
 * Drives the satyr ranger's sprite animation and its hurt and death effects from the entity's
 * creature state. EntityInitialize must run first. It reads palette_row, fetches the
 * palette-recoloured animation collection and builds the single state machine that every other
 * method uses. Each Update sets the walk playback speed from movement, copies the 8-way facing and
 * advances the machine, and BeforeRender draws it. A death animation message or OnKilled forces
 * the die state. OnKilled also hands the machine, palette path and row to the death VFX.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using static Calratec.Combat.DeathHelper;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Attributes;
using Shared.Combat;
using Shared.Entity.Base;
using Microsoft.Xna.Framework;
using Calratec.Sound;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

[ControllerParameter("palette_row", 0)]
public class SatyrRangerController : AbstractController
{
    /// <summary>
    /// Assigned in EntityInitialize and used by every other override, so those overrides depend on
    /// initialization having run.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    
    private const string PalettePath = "media/sprites/creatures/hostiles/goblin_ranger2/satyr_palette";

    private int _paletteRow;

    public override void EntityInitialize()
    {
        // Defaults to row 0 when the parameter is absent. The same row is passed again, with
        // PalettePath, to the death VFX in OnKilled.
        _paletteRow = Parameters.GetInt("palette_row", 0);
        var animationCollection = SpacCopyManager.GetPaletteVersion("satyr_ranger_animations", PalettePath, _paletteRow);
        _animationStateMachine = new EntitySpacAnimationStateMachine(animationCollection, [
            new State("idle", true),
            new State("walk", true),
            new State("aim"),
            new State("attack"),
            new State("die")
        ], [
            new Transition("*", "idle", () => State == (int)CreatureState.Passive),
            new Transition("*", "walk", () => State == (int)CreatureState.Walking),
            new Transition("*", "aim", () => State == (int)CreatureState.Aim),
            new Transition("*", "attack", () => State == (int)CreatureState.Attack),
        ]);
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;

        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        if (State is (int)CreatureState.Walking)
        {
            // Playback speed follows movement: DistanceWalked divided by Fdt, then by 79.937998.
            // For example, DistanceWalked 2 and Fdt 0.025 give 80, so TimeScale is about 1.0008.
            // Other states keep whatever TimeScale they already have.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 79.937998f;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }
    
    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        if (animation == (int)Animation.Death)
        {
            // Forces die directly, since none of the transitions lead to it; base still gets the
            // message afterwards.
            _animationStateMachine.SetState("die", false);
        }
        
        base.ReceiveEntityAnimationMessage(animation);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // The hurt sound needs more than 1 damage and health left after the hit. With Health 10,
        // damage 4 leaves 6 and plays it, while damage 10 leaves 0 and does not. Zero or negative
        // damage has already returned above without reaching base.OnDamaged.
        if (damageResult.TotalDamageTaken > 1.0f && Entity.Health - damageResult.TotalDamageTaken > 0f)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Satyr/small/satyr_small_hurt", 1f, 0.85f);
        }
        
        base.OnDamaged(damageResult);
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // Returns true for every damage result; the argument is never read.
        return true;
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        // Sets die before the machine is passed to the death VFX, together with Small size, the
        // palette path and row, and 2f.
        _animationStateMachine.SetState("die", false);
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult,
            _animationStateMachine,
            null,
            CreatureDeathHandler.Size.Small,
            PalettePath,
            _paletteRow,
            2f);
        
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore_small");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Satyr/small/satyr_small_die", 1f, 0.9f);
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
