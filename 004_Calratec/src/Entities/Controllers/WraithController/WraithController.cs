/*
 * Drives how a wraith looks and sounds on the client. Two SPAC animation machines are layered. The
 * lower one loops a single hover state. The upper one follows the controller's State: 0 neutral
 * idle, 1 aggro idle, 2 and 3 the two attacks, and animation message 2 also forces the first
 * attack. Each update sets the machines' directions and advances them. It bobs both layers with a
 * sine of Timer, which runs twice as fast outside state 0, pulses particles around the wraith and
 * plays movement footsteps. BeforeRender sets a red shadow-casting light every frame and draws
 * lower then upper. Killing plays two sounds and hands both machines to the death handler.
 * WorldLoad starts a movement sound that EntityUnload releases.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.SpacSystem;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Helpers;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using LightSourceComponent = Shared.Entity.Components.LightSourceComponent;

namespace Calratec.Entities.Controllers.WraithController;

public class WraithController : AbstractController
{
    private EntitySpacAnimationStateMachine? _lowerAnimationStateMachine;
    private EntitySpacAnimationStateMachine? _upperAnimationStateMachine;
    private ParticleEmitter? _emitter;
    private readonly string _footstepName = "event:/creature/wraith/wraith_move";
    private readonly float _footstepTime = 6f;
    private AudioEvent? _audioEvent;
    private FootstepHandler? _footstepHandler;

    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrCrash("wraith_new_animations");
        var lowerSpac = SpacDataBase.GetSpacOrCrash("wraith_lower_animations");
             // One state flagged true and no transitions, so the lower body stays on hover.
             _lowerAnimationStateMachine = new EntitySpacAnimationStateMachine(lowerSpac, new[]
        {
            new State("hover", true),
        }, Array.Empty<Transition>());
        // Every transition starts from "*", so any state jumps to the one matching the current
        // State value.
        _upperAnimationStateMachine = new EntitySpacAnimationStateMachine(spac, new[]
        {
            new State("idle_neutral"),
            new State("idle_aggro"),
            new State("attack1"),
            new State("attack2"),
        }, new[]
        {   
            new Transition("*", "attack1", () => State == 2),
            new Transition("*", "attack2", () => State == 3),
            new Transition("*", "idle_neutral", () => State == 0),
            new Transition("*", "idle_aggro", () => State == 1)
        });
        _upperAnimationStateMachine.SetState("idle_neutral");
        _lowerAnimationStateMachine.SetState("hover");

        Entity.UsesSpac = true;
        _upperAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _upperAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Only the upper layer gets this depth offset; the lower keeps the default.
        _upperAnimationStateMachine.Args.DepthOffset = 0.05f;
        _lowerAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _lowerAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);

        // Plays the movement sound through the footstep handler with interval 6.
        _footstepHandler = new FootstepHandler(_footstepTime, _footstepName);
    }

    public override void Update(GameTime gameTime)
    {
        // The upper body turns through eight directions.
        _upperAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _upperAnimationStateMachine.TimeScale = 1f;
        _upperAnimationStateMachine.Update(Entity, Entity.Fdt);

        // The lower body has two directions: 0 when the four-way direction is 0 or 1, and 1
        // otherwise.
        _lowerAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionToIntDirection() is 0 or 1 ? 0 : 1;
        _lowerAnimationStateMachine.TimeScale = 1f;
        _lowerAnimationStateMachine.Update(Entity, Entity.Fdt);

        // State 0 bobs at rate 2.5 and other states at 5, so the aggro and attack motion looks
        // quicker.
        if (State == 0) {
            Timer += Entity.Fdt * 2.5f;
        } else {
            Timer += Entity.Fdt * 5f;
        }
        // Bob height ranges from 6 to 10; for example sin(Timer) = 0.5 gives 9. Both layers use
        // the same value so they stay aligned.
        _upperAnimationStateMachine.Args.Offset.Z = 8 + MathF.Sin(Timer) * 2f;
        _lowerAnimationStateMachine.Args.Offset.Z = 8 + MathF.Sin(Timer) * 2f;
        // Strength ranges from 0.5 to 1.5 and peaks a quarter cycle away from the bob height.
        ParticleSystem.SuckAndBlow(Entity.Position, MathF.Cos(Timer)*0.5f + 1f);
        _footstepHandler.PlayFootstepSound(Entity, 1f, 1f);
        base.Update(gameTime);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx == 0)
        {
            // The slash lies flat, is turned a quarter turn from the facing angle, is flipped for
            // eight-way directions 3 to 5 and is placed 25 units ahead.
            VfxPlayer.PlaySpacAnimation("vfx_wraith", "slash3", Entity, new SpacRenderingArgs
            {
                Scale = 1f,
                Is3D = false,
                Horizontal3DPlane = true,
                TintColor = Vector4.One,
                AllowAngleOverride = false,
                Angle = Entity.Direction.DirectionToAngle() - MathHelper.PiOver2,
                Flip = Entity.Direction.DirectionTo8IntDirection() is 3 or 4 or 5,
                Offset = Entity.Direction.DirectionToVector3() * 25
            }, 1f);
        }
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        if (animation == 2)
        {
            // Animation message 2 forces the first attack; other values are ignored.
            _upperAnimationStateMachine.SetState("attack1");
        }
    }

    public override void BeforeRender()
    {
        // The flag and the light values are set again every frame before rendering.
        Entity.MaskRef.SetFlag(Component.LightSource);
        Entity.System.LightSourceComponent[Entity.Eid] = new LightSourceComponent
        {
            DrawShadows = true,
            Color = new Vector3(0.5f, 0.0f, 0.0f),
            Hardness = 0.6f,
            Attenuation = new Vector3(8f, 350f, 1024f),
            Offset = new Vector3(0, 32, 4),
            SelfShadow = false,
            Radius = 128f
        };
        // Runs after the light is set, so it works on this frame's values.
        GameModels.Managers.TimeSystem.UpdateTimeBasedLight(Entity);
        // The lower layer is drawn first and the upper layer after it.
        _lowerAnimationStateMachine.Draw(Entity);
        _upperAnimationStateMachine.Draw(Entity);
    }
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/destruction/gore");
        Entity.EmitSoundOneShot("event:/creature/wraith/wraith_die");
        // Passes both layers so the whole body, upper and lower, goes to the death handling.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _upperAnimationStateMachine, [_lowerAnimationStateMachine], size: CreatureDeathHandler.Size.Large);
        // Tells the caller this controller already played its own death sounds.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void WorldLoad()
    {
        _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/wraith/wraith_move"));
        _audioEvent.Play();
    }
    public override void EntityUnload()
    {
        _audioEvent?.Unload();
        // Clearing the field means a second unload skips the call.
        _audioEvent = null;
    }

}
