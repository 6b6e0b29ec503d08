/*
 * Runs a coal trap. The server's state, 0 or 1, switches a two-pose animation between inactive and
 * active and starts or stops a looping burn sound. The flickering light and ember particles run in
 * every state. EntityInitialize requires the "coal_trap" animation and prewarms the emitter, and
 * Update retunes the emitter after each update for the next one.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

public class CoalTrapController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private float _fireTimer;
    private AudioEvent _audioEvent = null!;
    private Vector3 _fireColor;
    private ParticleEmitter _emitter = null!;

    public override void EntityInitialize()
    {
        // Every trap starts inactive until the server sets state 1.
        State = 0;
        _fireTimer = RandomHelper.NextFloat(Globals.ParticleRandom, 0f, 100000f);
        var spac = SpacDataBase.GetSpacOrNull("coal_trap");
        // A missing "coal_trap" animation aborts creation of this entity.
        if (spac == null) throw new EntityInitializeException();

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            new[]
            {
                new State("inactive", true),
                new State("active", true),
            }, new[]
            {
                new Transition("inactive", "active", () => State == 1),
                new Transition("active", "inactive", () => State == 0),
            });
        _animationStateMachine.SetState("inactive", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        // Drawn flat on a horizontal plane rather than upright.
        _animationStateMachine.Args.Horizontal3DPlane = true;
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("coal_trap");
        _emitter.Position = Entity.Position + new Vector3(0, 0, 1);
        _emitter.VelocitySpan.MaxVelocity = 0;
        _emitter.TemperatureDecayTimeSpan.MinSeconds = 0.7f;
        _emitter.TemperatureDecayTimeSpan.MaxSeconds = 1f;
        // Prewarm: three updates of one spawn interval each, with 13 particles and a slower
        // time-scale range each round, so the trap starts with embers already present at mixed
        // speeds.
        _emitter.AmountSpawned = 13;
        _emitter.TimeScaleSpan.MinTimeScale = 0.35f;
        _emitter.TimeScaleSpan.MaxTimeScale = 0.55f;
        _emitter.Update(_emitter.TimeBetweenSpawns);
        _emitter.TimeScaleSpan.MinTimeScale = 0.15f;
        _emitter.TimeScaleSpan.MaxTimeScale = 0.35f;
        _emitter.Update(_emitter.TimeBetweenSpawns);
        _emitter.TimeScaleSpan.MinTimeScale = 0.05f;
        _emitter.TimeScaleSpan.MaxTimeScale = 0.15f;
        _emitter.Update(_emitter.TimeBetweenSpawns);
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.Update(Entity, Entity.Fdt);

        var s = EffectHelper.FlickerHelper(_fireTimer);
        _fireColor = new Vector3(s, s, s * 0.1f);
        Entity.MaskRef.SetFlag(Component.LightSource);
        // The whole light component is replaced every frame, so light settings made elsewhere are
        // overwritten here.
        Entity.System.LightSourceComponent[Entity.Eid] = new LightSourceComponent
        {
            DrawShadows = false,
            Color = _fireColor,
            Hardness = 0.8f,
            Attenuation = new Vector3(8, 0, 36),
            Offset = new Vector3(0, 16, 0),
            SelfShadow = false,
            Radius = 48,
        };
        TimeSystem.UpdateTimeBasedLight(Entity);

        // The settings below take effect from the next update: after the prewarm, one slow ember
        // per spawn at a random interval between 0.1 and 1.
        _emitter.Update(Entity.Fdt);
        _emitter.VelocitySpan.MaxVelocity = 1;
        _emitter.TemperatureDecayTimeSpan.MinSeconds = 0.7f;
        _emitter.TemperatureDecayTimeSpan.MaxSeconds = 1f;
        _emitter.TimeScaleSpan.MinTimeScale = 0.05f;
        _emitter.TimeScaleSpan.MaxTimeScale = 0.15f;
        _emitter.AmountSpawned = 1;
        _emitter.TimeBetweenSpawns = RandomHelper.NextFloat(Globals.ParticleRandom, 0.1f, 1f);

        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void OnServerSetState(int state)
    {
        // State 0 stops the sound if it was ever created, and state 1 creates it on first use and
        // plays it; other states only reach the base handler.
        switch (state)
        {
            case 0:
                _audioEvent?.Stop(true);
                break;
            case 1:
                if (_audioEvent == null)
                {
                    _audioEvent = AudioEventFactory.CreateAudioEvent(
                        new AudioEventArgs("event:/buildings/traps/coal_trap_active", false, 1f, 1f),
                        false,
                        false,
                        Entity);
                }

                _audioEvent?.Play();
                break;
        }

        base.OnServerSetState(state);
    }
}
