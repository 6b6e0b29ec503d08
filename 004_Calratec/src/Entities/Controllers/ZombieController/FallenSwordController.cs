/*
 * Runs a sword-carrying fallen: it animates from the inherited State through the
 * "fallen_sword_animations" spac, plays a zombie grunt at random intervals and scatters body parts
 * on death. The parts sheet and death arguments are static, loaded once with the class and shared
 * by every instance. EntityInitialize must run before Update, BeforeRender or EntityUnload,
 * because they use the state machine and grunt event it creates.
 */
using Calratec.Combat;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.ZombieController;

public class FallenSwordController : AbstractController
{
    /// <summary>
    /// Static fields initialize in declaration order, so this sheet is loaded before DeathPartsArgs
    /// below reads it.
    /// </summary>
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/new_fallen/fallen_sword_parts", 32, 32);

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

    public bool IsAttacking;

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    [Unmanaged]
    private AudioEvent _voiceAudioEvent = null!;

    public float NextVoiceSound;

    private bool _isDead;

    public override void EntityInitialize()
    {
        NextVoiceSound = Globals.Random.Next(10, 20);

        _voiceAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/zombie/zombie_grunt", false, volume: 0.80F));

        // Unlike the plain fallen, this spac is used as returned, with no clone and no sheet swap.
        var spac = Database.SpacDataBase.GetSpacOrCrash("fallen_sword_animations");

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle", true),
                new State("walk", true, null, 1, false),
                new State("attack")
            ],
            [
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "attack", () => State == 2)
            ]
        );

        _animationStateMachine.SetState("idle");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var animation = _animationStateMachine.CurrentState;

        if (animation.StateName == "walk")
        {
            // Walk playback follows speed: a DistanceWalked / Fdt of 134.4 gives 134.4 / 67.2 =
            // 2x.
            animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 67.2F;
        }

        _animationStateMachine.Update(Entity, Entity.Fdt);

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        _voiceAudioEvent.SetPosition(Entity.Position);
        _voiceAudioEvent.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

        // Timer counts Fdt toward a threshold drawn from Globals.Random.Next(10, 20). On reaching
        // it, the timer resets, the grunt plays and a new threshold is drawn.
        Timer += Entity.Fdt;
        if (Timer >= NextVoiceSound)
        {
            Timer = 0;
            _voiceAudioEvent.Play();
            NextVoiceSound = Globals.Random.Next(10, 20);
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // The flag limits sounds and gibs to the first kill call. Any repeat call only returns the
        // same value.
        if (!_isDead)
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            Entity.EmitSoundOneShot("event:/creature/zombie/zombie_die");
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs, CreatureDeathHandler.Size.Medium);
            _isDead = true;

            return OnKilledBehaviour.PlayedCustomSound;
        }

        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void EntityUnload()
    {
        base.EntityUnload();
        // Releases the grunt event created in EntityInitialize, after base.EntityUnload has run.
        _voiceAudioEvent.Unload();
    }
}
