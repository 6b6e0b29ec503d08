/*
 * Drives the client-side presentation of a fire-breathing statue. State switches it between
 * inactive and active animations, and server VFX messages start and stop a channelled flame
 * attack. While flames are on, Update spawns a spread of flame particles in front of the statue
 * every frame until the local duration runs out. It also keeps a looping fire sound positioned on
 * the entity. The loop is created on the first attack, reused afterwards, and stopped by message 1
 * or death.
 */
using System;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Creatures;

public class FireStatueController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private ParticleEmitter? _flameThrowerEmitter;
    private bool _emitFlames;
    /// <summary>
    /// Total flame time is attack_duration plus the trigger delay; for example, 2 plus 0.5 gives
    /// 2.5 seconds.
    /// </summary>
    private float _emitFlamesDuration;
    /// <summary>
    /// Time since flames started, reset to 0 whenever emission stops so the next attack gets the
    /// full duration.
    /// </summary>
    private float _emitFlamesDurationTimer;
    private float _attackSpellTriggerDelay;
    private AudioEvent _audioEvent;
    
    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrNull("fire_statue_animations") ?? throw new EntityInitializeException();

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new ("inactive", true),
                new ("active", true)
            ],
            [
                new ("*", "inactive", () => State == 0, ""),
                new ("*", "active", () => State == 1, ""),
            ]);
        _animationStateMachine.SetState("inactive", false);

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        _flameThrowerEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("flamethrower_4");
        _attackSpellTriggerDelay = Parameters.GetFloat("attack_spell_trigger_delay");
        _emitFlamesDuration = Parameters.GetFloat("attack_duration") + _attackSpellTriggerDelay;
    }
        
    public override void Update(GameTime gameTime)
    {
        // Uses DirectionToIntDirection rather than the eight-way conversion the other controllers
        // use.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionToIntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);

        // Handle emission of flame particles
        if (_emitFlames)
        {
            _emitFlamesDurationTimer += Entity.Fdt;
            if (_emitFlamesDurationTimer < _emitFlamesDuration)
            {
                // Nine particles per frame at 180 to 280 units/s, starting 13 units ahead of the
                // statue and 3 units up.
                _flameThrowerEmitter.AmountSpawned = 9;
                _flameThrowerEmitter.VelocitySpan.MaxVelocity = 280;
                _flameThrowerEmitter.VelocitySpan.MinVelocity = 180;
                _flameThrowerEmitter.Position = Entity.Position + Entity.Direction.DirectionToVector3() * 13f + Vector3.UnitZ * 3;

                for (int i = 0; i < _flameThrowerEmitter.AmountSpawned; i++)
                {
                    Vector2 flameParticleDirection = Entity.Direction.DirectionToVector2();
                    // Each particle's direction turns by a fresh random angle within half a radian
                    // either side of the facing. It is set on the span before spawning, so every
                    // particle gets its own spread.
                    flameParticleDirection = flameParticleDirection.RotateByAngle(Shared.SharedGlobals.Random.NextFloat(-0.5f, 0.5f));
                    _flameThrowerEmitter.VelocitySpan.Direction = flameParticleDirection.ToVector3Xy();
                    
                    int newParticleIndex = _flameThrowerEmitter.SpawnParticle();
                    // A negative index means the emitter could not spawn one, and the rest of this
                    // frame's batch is skipped.
                    if (newParticleIndex < 0)
                    {
                        break;
                    }

                    _flameThrowerEmitter.SetParticleProperties(newParticleIndex);
                }
            }
            else
            {
                // Timing out clears the flag and timer; the looping sound is left to message 1 or
                // OnKilled.
                _emitFlames = false;
                _emitFlamesDurationTimer = 0;
            }
        }

        // Once the loop exists, it follows the statue and is advanced by Fdt every frame.
        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update(Entity.Fdt);

        base.Update(gameTime);
    }

    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    { 
        if (damageResult.TotalDamageTaken <= 0) return;

        // Here the base handler runs before the hurt sound, and only for positive damage.
        base.OnDamaged(damageResult);
        
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            Entity.EmitSoundOneShot("event:/creature/fire statue/fire_statue_hurt");
        }
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Stops the fire loop before the death sounds and effect.
        _audioEvent?.Stop();
        
        Entity.EmitSoundOneShot("event:/hits/destruction/rock_smash");
        Entity.EmitSoundOneShot("event:/creature/fire statue/fire_statue_die");
        
        VfxPlayer.HandleCreatureDeath(
            Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Medium);

        return default;
    }
    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0: // start emission of flames (channeled attack duration)
                _emitFlames = true;
                Entity.EmitSoundOneShot("event:/creature/fire statue/fire_statue_attack");
                // Created on the first attack and kept for later ones; Play is called on every
                // attack.
                _audioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/spells/spell_fire_looping"), false, false, Entity);
                _audioEvent?.Play();
                break;
            
            case 1: // stop emission of flames (timed out)
                // Message 1 ends emission early and resets the timer, the same as the local
                // timeout.
                _emitFlames = false;
                _emitFlamesDurationTimer = 0;
                _audioEvent?.Stop();
                break;
        }

        base.ReceiveEntityVfxMessage(vfx);
    }
}
