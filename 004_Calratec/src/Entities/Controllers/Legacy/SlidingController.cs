/*
 * Controls a pushable object whose behaviour depends on the "type" parameter: "stone", "box" or
 * the default "none". Starting a push or pull plays a "Pushing" audio parameter, emits a side dust
 * burst and emits random dust puffs while sliding. Stopping sets that parameter to 0 and emits
 * another burst. The audio event is created in WorldLoad, released in EntityUnload and kept at the
 * entity's position in Update. A box breaks into debris when killed; other types drop their
 * Immovable flag and advance a frame when health runs out.
 */
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using System;

namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter(typeof(string), "type", "none")]
public class SlidingController : AbstractController
{
    public static readonly SpriteSheet DustSpriteSheet = DorleZa.Shared.Content.SpriteSheet(ContentGlobals.MediaParticlesPath + "dust1", 32, 32);
    /// <summary>
    /// Eight frames at 0.07 each, so the smash dust at OnKilled lives 8 * 0.07 = 0.56.
    /// </summary>
    public static readonly FrameAnimation DustAnimation = new FrameAnimation([0, 1, 2, 3, 4, 5, 6, 7], 0.07f, true);
    /// <summary>
    /// Each box frame owns six consecutive 16x16 part frames.
    /// </summary>
    private static readonly SpriteSheet CratesPartsSheet = DorleZa.Shared.Content.SpriteSheet(ContentGlobals.MediaParticlesPath + "variable_particles" + '/' + "box_parts", 16, 16);
    private static readonly ParticleData DustParticle = ParticleDataBase.GetParticleData("dust:small");
    public static readonly ParticleData PushDustSideParticle = ParticleDataBase.GetParticleData("push_dust:side");
    /// <summary>
    /// Countdown to the next random dust puff while sliding.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Limits side dust bursts to one per 0.5; it keeps decreasing in Update with no lower bound.
    /// </summary>
    private float _pushDustCooldown;

    /// <summary>
    /// Stays AudioEvent.Null until Load replaces it for the stone and box types.
    /// </summary>
    private AudioEvent _pushPullAudioEvent = AudioEvent.Null;
    private bool _sliding;
    private string _type = "none";

    public override void EntityInitialize()
    {
        _type = Parameters.GetString("type", "none");
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // A box returns true. Other types lose Immovable, advance one frame and return false.
        if (_type == "box")
        {
            return true;
        }

        Entity.MaskRef.RemoveFlag(Component.Immovable);
        Entity.Frame++;

        return false;
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        if (_type == "box")
        {
            // Dust is placed 16 units up on both Y and Z, with a lifetime equal to the whole
            // animation.
            Calratec.Graphics.ParticleSystem.NewFrameAnimationParticle(Entity.Position + new Vector3(0, 16, 16), DustAnimation, DustSpriteSheet, Entity.Color, 0, DustAnimation.Frames.Length * DustAnimation.FrameDuration, 1.0f, true, 8f, false, 0f, false);

            Entity.EmitSoundOneShot("event:/hits/destruction/crate_smash", 0.8f, 1.0f);
            // Six pieces per box, using frames i + Frame*6; box frame 1 uses part frames 6 to 11.
            for (int i = 0; i < 6; i++)
            {
                var random = Globals.ParticleRandom;
                Drawable drawable = new()
                {
                    Color = Vector4.One,
                    Frame = i + (Entity.Frame * 6),
                    Offset = new Vector3(0f, 7f, 0f),
                    Sprite = CratesPartsSheet,
                    Vertical = true
                };

                // Its ViolencePercentage scales debris speed by how hard the killing blow was
                // relative to MaxHealth.
                var virtualViolence = DamageResultHelper.GetViolenceVector(info.DamageResult, Entity.MaxHealth);

                // The base speed is 10 to 75, doubled and then scaled; for example 40 * 2 * 0.5 =
                // 40. Half the box's own velocity is added so the debris carries its momentum.
                var velocity = ParticleHelper.GetRandomDirectionVelocity(random.NextFloat(10, 75) * 2.0f * virtualViolence.ViolencePercentage, 10, 40) + (Entity.Velocity/2);
                // Spawned one step ahead along the current velocity and 1 unit up on Z.
                ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + (Entity.Velocity*Entity.Fdt) + Vector3.UnitZ*1,
                    velocity, ref drawable, 1f, -1f, -1f, 120);
            }
            // The smash sound was already emitted above; non-box types return the enum's default
            // value.
            return OnKilledBehaviour.PlayedCustomSound;
        }
        return default;
    }

    private void Load()
    {
        // Both types create the same push_stone event; any other type keeps AudioEvent.Null.
        switch (_type)
        {
            case "stone":
                _pushPullAudioEvent = AudioEventFactory.CreateAudioEvent(new("event:/player/interact/push_stone", false));
                break;

            case "box":
                _pushPullAudioEvent = AudioEventFactory.CreateAudioEvent(new("event:/player/interact/push_stone", false));
                break;
        }
    }

    public override void EntityUnload()
    {
        _pushPullAudioEvent?.Unload();
    }

    public override void WorldLoad()
    {
        Load();
    }

    public override void OnPushPull(EntityWrapper otherEntity, bool pulling)
    {
        // The side of the dust burst follows the pusher's facing.
        CreateDustStop(otherEntity.Direction.DirectionToIntDirection(), pulling);
        _sliding = true;
        // Zeroing the timer makes the first random puff appear on the next Update.
        _timer = 0f;
        switch (_type)
        {
            case "stone":
                _pushPullAudioEvent.Play(new("Pushing", 1f, false));
                break;

            case "box":
                _pushPullAudioEvent.Play(new("Pushing", 1f, false));
                break;
        }
    }

    public override void OnPushPullStopped(EntityWrapper otherEntity, bool pulling)
    {
        // Passing !pulling places the stop burst on the side opposite to the one the same action
        // uses when it starts.
        CreateDustStop(otherEntity.Direction.DirectionToIntDirection(), !pulling);
        _sliding = false;
        switch (_type)
        {
            case "stone":
                // The event is not stopped; only its "Pushing" parameter drops to 0.
                _pushPullAudioEvent.SetFmodParameter(new FmodParameter("Pushing", 0f, false));
                break;

            case "box":
                _pushPullAudioEvent.SetFmodParameter(new FmodParameter("Pushing", 0f, false));
                break;
        }
    }

    private void GenerateRandomPushDust()
    {
        var handle = Calratec.Graphics.ParticleSystem.NewParticleFromData(DustParticle);
        Calratec.Graphics.ParticleSystem.Position[handle].Vector = Entity.Position + (Globals.Random.NextVector2() * 6).ToVector3Xyz(0);
        Calratec.Graphics.ParticleSystem.Drawable[handle].Offset = new(0f, 4f, 0f);
    }

    private void CreateDustStop(int intDirection, bool invert)
    {
        if (_pushDustCooldown > 0f)
        {
            return;
        }
        // Only directions 0 and 2 spawn a burst, mirrored between them; with invert the X offset
        // swaps, for example from -6 to 9 for direction 0.
        switch (intDirection)
        {
            case 0:
                {
                    var handle = Calratec.Graphics.ParticleSystem.NewParticleFromData(PushDustSideParticle);
                    Calratec.Graphics.ParticleSystem.Position[handle].Vector = Entity.Position + new Vector3(invert ? 9 : -6, 8.1f, 0f);
                    Calratec.Graphics.ParticleSystem.Drawable[handle].FlipAlongX = invert;
                    break;
                }
            case 2:
                {
                    var handle = Calratec.Graphics.ParticleSystem.NewParticleFromData(PushDustSideParticle);
                    Calratec.Graphics.ParticleSystem.Position[handle].Vector = Entity.Position + new Vector3(invert ? -9 : 6, 8.1f, 0f);
                    Calratec.Graphics.ParticleSystem.Drawable[handle].FlipAlongX = !invert;
                    break;
                }
        }
        // The cooldown restarts even when the direction spawned nothing.
        _pushDustCooldown = 0.5f;
    }

    public override void Update(GameTime gameTime)
    {
        _pushDustCooldown -= Entity.Fdt;
        if (_sliding)
        {
            _timer -= Entity.Fdt;
            // While sliding, one random puff appears every 0.3.
            if (_timer <= 0f)
            {
                GenerateRandomPushDust();
                _timer = 0.3f;
            }
        }

        // Only types that created an audio event move and update it.
        switch (_type)
        {
            case "stone":
            case "box":
                _pushPullAudioEvent.SetPosition(Entity.Position);
                _pushPullAudioEvent.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                break;
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Hiding damage numbers is the only effect of damage on these objects.
        damageResult.DamageInfo.ShowDamageText = false;
    }
}
