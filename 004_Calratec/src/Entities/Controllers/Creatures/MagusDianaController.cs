/*
 * Presents a magus creature recolored by a palette row taken from the "palette_row" controller
 * parameter. It uses a seven-state spac animation machine driven both by State and by server
 * animation messages. Update scales walking playback from distance walked and turns the machine to
 * eight directions. After each Attack or SpellCast vfx message it also runs a timed window in
 * which charge-particle emitters follow named directional offsets. The window lengths come from
 * controller parameters, whose default of 0 ends a window on its first frame with nothing emitted.
 * On death it forces the death state and passes the palette on to the creature death VFX.
 */
using BM;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Messages;
using Shared.Entity;
using Shared.Entity.Base;
using Calratec.Entities.Animations;
using Calratec.Database;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Graphics.VFX;

namespace Calratec.Entities.Controllers.Creatures;

[ControllerParameter("palette_row", 0)]
public class MagusDianaController : AbstractController
{
    /// <summary>
    /// Shared by the palette copy of the animations and by the death VFX, so both use the same
    /// recoloring.
    /// </summary>
    private static readonly string PalettePath = "media/sprites/creatures/hostiles/magus/magus_palette";
    protected EntitySpacAnimationStateMachine? _animationStateMachine;
    private int _paletteRow;
    
    private ParticleEmitter? _specialAttackEmitterInLeftHand;
    private ParticleEmitter? _specialAttackEmitterInRightHand;
    /// <summary>
    /// Each window has a flag, a length read at initialization, and an elapsed timer that returns
    /// to 0 when the window ends.
    /// </summary>
    private bool _emitSpecialAttack;
    private float _emitSpecialAttackDuration;
    private float _emitSpecialAttackDurationTimer;
    
    private ParticleEmitter? _normalAttackEmitterInHands;
    private bool _emitNormalAttack;
    private float _emitNormalAttackDuration;
    private float _emitNormalAttackDurationTimer;

    public override void EntityInitialize()
    {
        // Row 0 is used when the parameter is absent.
        _paletteRow = Parameters.GetInt("palette_row", 0);
        var spac = SpacCopyManager.GetPaletteVersion("magus_animations", PalettePath, _paletteRow);
        // Initialization fails if no palette copy is returned.
        if (spac == null)
            throw new EntityInitializeException();
        
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
        {
            new("idle", true),
            new("walk", true),
            new("channel", true),
            new("hit", false, null, timeScale: 1.3f),
            new("cast_up"),
            new("cast_forward"),
            new("death", false, null, timeScale: 1.3f),
        }, new Transition[]
        {
            new("*", "idle", () => State == (int)EnemyState.Idle),
            new("*", "walk", () => State == (int)EnemyState.Walking || State == (int)EnemyState.ChasingTarget),
            new("*", "channel", () => State == (int)EnemyState.CastingSpell_One),
            new("*", "hit", () => State == (int)EnemyState.Damaged),
            new("*", "cast_up", () => State == (int)EnemyState.CastingSpell_Two),
            new("*", "cast_forward", () => State == (int)EnemyState.CastingSpell_Three),
            new("*", "death", () => State == (int)EnemyState.Dying),
        });

        _animationStateMachine.SetState("idle", resetTimer: false);

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        _specialAttackEmitterInLeftHand = ParticleEmitterDataBase.GetNewParticleEmitter("black_sparks");
        _specialAttackEmitterInRightHand = ParticleEmitterDataBase.GetNewParticleEmitter("black_sparks");
        
        _normalAttackEmitterInHands = ParticleEmitterDataBase.GetNewParticleEmitter("green_sparks2");

        // Both lengths are read once, so later parameter changes do not affect these windows.
        _emitSpecialAttackDuration = Parameters.GetFloat("special_attack_charge_duration", 0f);
        _emitNormalAttackDuration = Parameters.GetFloat("normal_attack_spell_trigger_delay", 0f);
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine!.CurrentState;
        // Rescales whichever animation state is current before this frame's machine Update.
        // Walking at a rate of 61.5 plays at 1, and the same rate while chasing gives 61.5 / 30 =
        // 2.05.
        if (State == (int)EnemyState.ChasingTarget)
        {
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30;
        }
        else if (State == (int)EnemyState.Walking)
        {
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 61.5f;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity.Fdt);

        if (_emitNormalAttack)
        {
            _emitNormalAttackDurationTimer += Entity.Fdt;
            // While the window is open, the emitter moves to the hand offset and advances. If the
            // offset lookup fails, the emitter is neither moved nor advanced that frame.
            if (_emitNormalAttackDurationTimer < _emitNormalAttackDuration)
            {
                if (global::BehaviorMachine.EnemyUtil.TryGetDirectionalOffset(Entity, "magus_normal_attack_charge_particles", out var normalAttackOffset))
                {
                    _normalAttackEmitterInHands!.Position = Entity.Position + normalAttackOffset;
                    _normalAttackEmitterInHands.Update(Entity.Fdt);
                }
            }
            else
            {
                // Clears the timer so the next Attack message starts a full window. A message
                // arriving during an open window only sets the flag again and does not lengthen
                // the window.
                _emitNormalAttack = false;
                _emitNormalAttackDurationTimer = 0;
            }
        }
        
        if (_emitSpecialAttack)
        {
            _emitSpecialAttackDurationTimer += Entity.Fdt;
            if (_emitSpecialAttackDurationTimer < _emitSpecialAttackDuration)
            {
                // A failed lookup leaves that hand's emitter at its last position. Both emitters
                // still advance below.
                if (global::BehaviorMachine.EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_right_hand", out var specialAttackOffsetRight))
                {
                    _specialAttackEmitterInRightHand!.Position = Entity.Position + specialAttackOffsetRight;
                }
                
                if (global::BehaviorMachine.EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_left_hand", out var specialAttackOffsetLeft))
                {
                    _specialAttackEmitterInLeftHand!.Position = Entity.Position + specialAttackOffsetLeft;
                }
                _specialAttackEmitterInLeftHand!.Update(Entity.Fdt);
                _specialAttackEmitterInRightHand!.Update(Entity.Fdt);
            }
            else
            {
                _emitSpecialAttack = false;
                _emitSpecialAttackDurationTimer = 0;
            }
        }
    }

    /// <summary>
    /// Server messages set these states directly, alongside the State-driven transitions, and the
    /// base handler runs afterwards.
    /// </summary>
    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        switch (animation)
        {
            case (int) SharedEntityAnimation.Damaged:
                _animationStateMachine.SetState("hit", resetTimer: false);
                break;
            case (int) SharedEntityAnimation.Death:
                _animationStateMachine.SetState("death", resetTimer: false);
                break;
            case (int) SharedEntityAnimation.Idle:
                _animationStateMachine.SetState("idle", resetTimer: false);
                break;
        }

        base.ReceiveEntityAnimationMessage(animation);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case (int) SharedEntityVfx.SpellCast:
                Entity.EmitSoundOneShot("event:/spells/cast_spell_cosmo", .8f, .7f);
                Entity.EmitSoundOneShot("event:/creature/Magus/magus_charge_spell");
                // Opens the special-attack particle window, which Update then times.
                _emitSpecialAttack = true;
                break;
            case (int) SharedEntityVfx.Attack:
                Entity.EmitSoundOneShot("event:/spells/charge_spell");
                // Opens the normal-attack particle window.
                _emitNormalAttack = true;
                break;
        }
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        _animationStateMachine!.SetState("death", resetTimer: false);
        // The palette path and row let the death visuals match the living sprite's colors.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Medium, PalettePath, _paletteRow, 0.5f);
        Entity.EmitSoundOneShot("event:/creature/Magus/magus_die");
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine!.Draw(Entity);
    }
}
