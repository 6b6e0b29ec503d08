/*
 * Runs a fallen zombie: it picks a sprite variant per entity, animates it from the inherited
 * State, grunts at random intervals and scatters body parts on death. EntityInitialize loads the
 * variant sheets, clones the "fallen" spac, swaps in the walk sheet and builds the state machine.
 * Update advances the animation and the grunt timer, and EntityUnload releases the grunt audio
 * event. The parts sheet loaded at start is the one OnKilled hands to the death effect.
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
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using DorleZa.Shared.Serialization.Attributes;
using MathExtension = DorleZa.Shared.Helpers.MathExtension;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.ZombieController;

public class FallenController : AbstractController
{
    public SpriteSheet WalkSpriteSheet = null!;
    public SpriteSheet PartsSpriteSheet = null!;

    public bool IsAttacking;

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    [Unmanaged]
    private AudioEvent _voiceAudioEvent = null!;

    public float NextVoiceSound;

    private bool _isDead;

    public override void EntityInitialize()
    {
        // The first grunt waits for a random threshold, compared against Timer, which grows by Fdt
        // in Update.
        NextVoiceSound = Globals.Random.Next(10, 20);

        _voiceAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/zombie/zombie_grunt", false, volume: 0.80F));

        var isFire = Parameters.GetBool("is_burning_fallen", false);

        // The variant number comes from the entity id's hash, so the same id keeps the same look.
        // A hash of 14 gives Mod(14, 6) + 1 = 3 and the sheet "newfallen3", while a result of 1
        // keeps the plain "newfallen" name. A burning fallen ignores the number and uses
        // "firefallen".
        var xd = MathExtension.Mod(Entity.Id.GetHashCode(), 6) + 1;
        var spacName = "newfallen";
        if (isFire)
        {
            spacName = "firefallen";
        }
        else if (xd != 1)
        {
            spacName = $"newfallen{xd}";
        }

        // Without an entity sprite sheet, the frame size falls back to 48 by 48. The parts sheet
        // below always uses 32 by 32.
        WalkSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/new_fallen/" + spacName, Entity.SpriteSheet?.SpriteWidth ?? 48, Entity.SpriteSheet?.SpriteHeight ?? 48);
        PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/new_fallen/" + spacName + "_parts", 32, 32);

        var spacOg = Database.SpacDataBase.GetSpacOrCrash("fallen");
        // The sheet swap below is applied to the result of Clone, not to spacOg as returned by the
        // database.
        var spac = Globals.Reflection.Clone(spacOg);
        spac.SpriteSheets[0] = WalkSpriteSheet;

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle", true),
                new State("walk", true, null, 1, false),
                new State("attack", true)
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
            // Walk speed drives playback: when DistanceWalked / Fdt is 33.6, the walk plays at
            // 33.6 / 67.2 = 0.5x.
            animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 67.2F;
        }

        _animationStateMachine.Update(Entity, Entity.Fdt);

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        // The grunt follows the entity's position and is ticked with real elapsed seconds, while
        // the grunt timer below advances by Fdt.
        _voiceAudioEvent.SetPosition(Entity.Position);
        _voiceAudioEvent.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

        Timer += Entity.Fdt;
        // When Timer reaches the threshold, it restarts at 0 and a new threshold is drawn before
        // the grunt plays. This keeps the spacing between grunts irregular.
        if (Timer >= NextVoiceSound)
        {
            Timer = 0;
            NextVoiceSound = Globals.Random.Next(10, 20);
            _voiceAudioEvent.Play();
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Only the first kill call plays the sounds and spawns the parts. Later calls go straight
        // to the same return value.
        if (!_isDead)
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            Entity.EmitSoundOneShot("event:/creature/zombie/zombie_die");
            var deathPartsArgs = new DeathHelper.DeathPartsArgs
            {
                PartsSpriteSheet = PartsSpriteSheet,
                BaseVelocity = 30,
                DrawNonRollParticlesVertically = false,
                DrawRollParticlesVertically = true,
                VerticalParticleOffset = new Vector3(0, 7, 6),
                RandomizeFrames = true,
                RollFrame = 7
            };
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, deathPartsArgs, CreatureDeathHandler.Size.None);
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
        // The grunt event is unloaded after base.EntityUnload. This is the only place in the class
        // that releases the event created in EntityInitialize.
        _voiceAudioEvent.Unload();
    }
}
