/*
 * Presents the satyr boss on the client with a palette-swapped SPAC animation state machine,
 * normal or red. Integer States 0 to 13 each map to one animation. Update scales walk playback and
 * plays footsteps, keeps the looping whirlwind audio at the entity's position, runs a steam
 * emitter while red, and spawns red stone debris on a timer during spin, State 7. VFX messages
 * from the server can switch to the red palette at runtime by rebuilding the state machine, shake
 * the screen, or play a debris burst. OnServerSetState starts the whirlwind loop on entering State
 * 7 and stops it on leaving. OnDamaged cancels hits whose source stands outside the arena
 * rectangle.
 */
using System;
using System.Linq;
using BM;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities.Controllers.Enemies;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity.Base;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class PyzifaxController : AbstractController
{
    private static readonly string PalettePath = "media/sprites/boss/satyr/palette";

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private TileBasedFootstepHandler _footstepHandler = null!;
    /// <summary>
    /// Created on the first entry into the spin state and reused after that.
    /// </summary>
    private Calratec.Sound.AudioEvent.AudioEvent? _spinAudioEvent;
    /// <summary>
    /// Updated and positioned only while _isRed is true.
    /// </summary>
    private ParticleEmitter _emitter = null!;
    private bool _isRed;

    private VfxSpacAnimation? _dustCircleAnimation;
    private float _spawnDebriTimer;
    /// <summary>
    /// EntityInitialize overwrites this with 0.1, so debris spawns after every 0.1 of accumulated
    /// Fdt during spin.
    /// </summary>
    private float _spawnDebriInterval = 0.2f;
    
    public override void EntityInitialize()
    {
        SetupAnimationStateMachine();
        Entity.GravityScale = 2f;
        // Carried entities sit 48 units above the boss.
        Entity.CarryingOffset = new Vector3(0, 0, 48);
        _footstepHandler = new TileBasedFootstepHandler(22f, false);
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("steam");
        _spawnDebriInterval = 0.1f;
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;
        if (currentState.StateName == "walk")
        {
            // Playback runs at 1.0 when the speed (distance walked divided by Fdt) is 84.7.
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 84.7f;
            _footstepHandler.PlayFootstepSound(Entity, true);
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        _spinAudioEvent?.SetPosition(Entity.Position);
        _spinAudioEvent?.Update(Entity.Fdt);
        
        if (_isRed)
        {
            // The steam source sits 4 units ahead along the facing direction and 32 units up.
            var barrelOffset = new Vector3(Entity.Direction.DirectionToVector2() * 4f, 32f);
            _emitter.Position = Entity.Position + barrelOffset;
            _emitter.Update(Entity.Fdt);
        }

        if (State == 7)
        {
            // Resetting to zero rather than subtracting drops any overshoot. The timer also keeps
            // its value after spin ends, so the next spin may spawn debris sooner.
            _spawnDebriTimer += Entity.Fdt;
            if (_spawnDebriTimer >= _spawnDebriInterval)
            {
                // Three red stone pieces are spawned, each with a random horizontal push of length
                // 30 to 60.
                DebrisParticleDataBase.SpawnDebris("stone_red", Entity.Position, 65f, 70f, 3, 0f, 0f,
                    (RandomHelper.NextVector2(SharedGlobals.Random) *
                     RandomHelper.NextFloat(SharedGlobals.Random, 30f, 60f)).ToVector3Xy(), 60f, 100f);
                _spawnDebriTimer = 0f;
            }
        }
    }

    #region Helpers

    /// <summary>
    /// With no row given, the IsRed parameter is read into _isRed and chooses row 1 or 0. An
    /// explicit row skips the parameter and leaves _isRed to the caller. Each call builds a new
    /// state machine that starts at idle and resets the render Args.
    /// </summary>
    private void SetupAnimationStateMachine(int? paletteRow = null)
    {
        //so we don't need to hardcode it
        var colorIndex =
            paletteRow ?? ((_isRed = Parameters.GetBool(ServerPyzifaxController.ParameterKeys.IsRed)) ? 1 : 0);
        
        var pyzifaxAnimation =
            SpacCopyManager.GetPaletteVersion("satyr_boss_animations", PalettePath, colorIndex);
        _animationStateMachine = new EntitySpacAnimationStateMachine(pyzifaxAnimation, new State[]
        {
            new("attack_windup", false),
            new("attack", false),
            new("attack_recover", false),
            new("grab", false),
            new("idle", false),
            new("point", false),
            new("spin_start", false),
            new("spin"),
            new("spin_end", false),
            new("throw_windup", false),
            new("throw", false),
            new("walk"),
            new("jump", false),
            new("jump_land", false)
        }, new Transition[]
        {
            new("*", "attack_windup", () => State == 0),
            new("*", "attack", () => State == 1),
            new("*", "attack_recover", () => State == 2),
            new("*", "grab", () => State == 3),
            new("*", "idle", () => State == 4),
            new("*", "point", () => State == 5),
            new("*", "spin_start", () => State == 6),
            new("*", "spin", () => State == 7),
            new("*", "spin_end", () => State == 8),
            new("*", "throw_windup", () => State == 9),
            new("*", "throw", () => State == 10),
            new("*", "walk", () => State == 11),
            new("*", "jump", () => State == 12),
            new("*", "jump_land", () => State == 13),
        });

        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    #endregion
    
    #region Render

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    #endregion

    public override void OnDamaged(DamageResult damageResult)
    {
        // Hits of zero or less skip everything, including base.
        if (damageResult.TotalDamageTaken <= 0f)
        {
            return;
        }

        // A hit with no source entity skips the arena check.
        if (damageResult.DamageInfo.SourceEntity is { } entity)
        {
            // The position is truncated to a Point, and a source outside the arena has its damage
            // and hit flag cleared without reaching base.
            if (!ServerSatyrBossArenaController.ArenaRectangle.Contains(entity.Position.ToVector2().ToPoint()))
            {
                damageResult.TotalDamageTaken = 0f;
                damageResult.CountAsHit = false;
                return;
            }
        }
        
        // The hurt sound plays only for hits above 1 that the boss survives.
        if (damageResult.TotalDamageTaken > 1f && Entity.Health - damageResult.TotalDamageTaken > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/Satyr/large/satyr_large_hurt");
        }
        base.OnDamaged(damageResult);
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/Satyr/boss/satyr_boss_death");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null,
            CreatureDeathHandler.Size.Large);

        return OnKilledBehaviour.PlayedCustomSound;
    }
    
    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0:
                // _isRed is set here because an explicit palette row skips the parameter read.
                _isRed = true;
                SetupAnimationStateMachine(1);
                break;
            case 1:
                VfxPlayer.PlayScreenShake(strength: 0.1f, duration: 0.18f);
                break;
            case 2:
                VfxPlayer.PlayScreenShake(strength: 0.2f, duration: 0.27f);
                // Twenty-five debris pieces and an explosion at the entity's position go with the
                // stronger shake.
                DebrisParticleDataBase.SpawnDebris("stone_red", Entity.Position, 80f, 100f, 25, 0f, 0f,
                    (RandomHelper.NextVector2(SharedGlobals.Random) *
                     RandomHelper.NextFloat(SharedGlobals.Random, 30f, 60f)).ToVector3Xy(), 60f, 100f);
                ParticleSystem.ApplyExplosion(Entity.Position, 32f, 100f);
                break;
        }

        // Base receives every code, including the three handled above.
        base.ReceiveEntityVfxMessage(vfx);
    }
    
    public override void OnServerSetState(int state)
    {
        if (state == 7)
        {
            // The ??= operator creates the loop only once, and it is replayed on each entry into
            // State 7.
            _spinAudioEvent ??= AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/creature/Satyr/boss/satyr_boss_wirlwind_looping", false, 1f, 1f),
                false, false, Entity);
            _spinAudioEvent?.Play();
        }

        // State is not assigned before this check, so it still holds the previous value. A change
        // from 7 to anything else stops the loop.
        if (State == 7 && state != 7)
        {
            _spinAudioEvent?.Stop(true);
        }

        base.OnServerSetState(state);
    }
}
