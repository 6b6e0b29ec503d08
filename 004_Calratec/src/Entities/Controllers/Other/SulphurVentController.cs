/*
 * Drives a client-side sulphur vent whose animation follows the server-set State, where 1 means
 * erupting and 0 means idle. EntityInitialize reads whether this is the large variant and builds a
 * four-state animation machine keyed on State. OnServerSetState plays a geyser sound when eruption
 * starts. Update advances the machine and, while it sits in erupt_loop, spawns dust particles
 * split at random between two sprite sheets, resetting Timer so that it later counts time since
 * the loop ended. BeforeRender uses that Timer and the current animation state to ramp the point
 * light up, hold it, then fade it out before drawing. Both Update and BeforeRender do nothing in
 * creator mode.
 */
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Graphics.VisualDebug;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using ObteRa.Entities.ControllerSets;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using DorleZa.Shared.SpacSystem;

namespace Calratec.Entities.Controllers.Other;

public class SulphurVentController : AbstractController
{
    /// <summary>
    /// Three five-frame animations on the dusteffect sheet, with rows starting 8 indices apart;
    /// each particle picks one of them at random.
    /// </summary>
    private static readonly DorleZa.Shared.Graphics.SpriteSheet DustEffectSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/particles/vfx/dusteffect");
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustEffectAnimation = new DorleZa.Shared.Graphics.FrameAnimation([0, 1, 2, 3, 4]);
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustEffectAnimation2 = new DorleZa.Shared.Graphics.FrameAnimation([8, 9, 10, 11, 12]);
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustEffectAnimation3 = new DorleZa.Shared.Graphics.FrameAnimation([16, 17, 18, 19, 20]);

    /// <summary>
    /// Three seven-frame animations on the dustgeneric sheet, covering indices 0 through 20 in
    /// order; each particle picks one of them at random.
    /// </summary>
    private static readonly DorleZa.Shared.Graphics.SpriteSheet DustGenericSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/particles/vfx/dustgeneric");
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustGenericAnimation = new DorleZa.Shared.Graphics.FrameAnimation([0, 1, 2, 3, 4, 5, 6]);
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustGenericAnimation2 = new DorleZa.Shared.Graphics.FrameAnimation([7, 8, 9, 10, 11, 12, 13]);
    private static readonly DorleZa.Shared.Graphics.FrameAnimation DustGenericAnimation3 = new DorleZa.Shared.Graphics.FrameAnimation([14, 15, 16, 17, 18, 19, 20]);
    
    /// <summary>
    /// Assigned in EntityInitialize, so Update and BeforeRender depend on initialization having run
    /// first.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    /// <summary>
    /// Comes from the "big_vent" parameter and selects the spac asset, the sound event, the
    /// particle spawn argument, the particle speed and friction, and the light radius. It also
    /// turns off the blocker check in BeforeRender.
    /// </summary>
    private bool _bigVent = false;

    public override void EntityInitialize()
    {
        _bigVent = Parameters.GetBool("big_vent", false);
        var spac = Database.SpacDataBase.GetSpacOrCrash(_bigVent ? "environment/sulphur_vent_large" : "environment/sulphur_vent");
        // The transitions let erupt fall back to inactive if State returns to 0 mid-start, and let
        // erupt_to_inactive resume erupt_loop if State goes back to 1. The second argument is true
        // only on the two resting states, inactive and erupt_loop.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, [new State("inactive",true),new State("erupt"),new State("erupt_loop",true),new State("erupt_to_inactive")],
        [
           new Transition("inactive","erupt",() => State == 1),
           new Transition("erupt_loop","erupt_to_inactive",() => State == 0),
           new Transition("erupt","erupt_loop",()=> State == 1),
           new Transition("erupt","inactive",() => State == 0),
           new Transition("erupt_to_inactive","inactive",() => State == 0),
           new Transition("erupt_to_inactive","erupt_loop",() => State == 1),
        ]);
        // A vent that is already erupting when loaded starts directly in erupt_loop and skips the
        // erupt intro.
        if (State == 1)
        {
            _animationStateMachine.SetState("erupt_loop", false);
        }
        else
        {
            _animationStateMachine.SetState("inactive", false);
        }

        _animationStateMachine.Args = SpacRenderingArgs.Default;
        // The frame is derived from the entity id and bounded by the sheet's column count, so a
        // given vent gets the same frame on every load.
        Entity.Frame = Shared.Helpers.EntityHelper.GetEntityIdBasedRandom(Entity.Id,Entity.SpriteSheet.ColumnCount);
    }
    
    public override void OnServerSetState(int state)
    {
        // A repeated state is ignored, and base is not called for it either, so a resent 1 does
        // not replay the sound.
        if (state == State) return;
        base.OnServerSetState(state);
        if (state == 1)
        {
            Entity.EmitSoundOneShot(_bigVent ? "event:/biomes/volcanic/volcanic_geyser_large" : "event:/biomes/volcanic/volcanic_geyser", 1f, 1f);
        }
    }

    public override void Update(GameTime gameTime)
    {
        if(Globals.CreatorMode) return;
        _animationStateMachine.Update(Entity,Entity.Fdt);
        // Timer keeps growing outside erupt_loop and is held at 0 while looping. The light fade in
        // BeforeRender therefore starts counting from the moment the loop ends.
        Timer += Entity.Fdt;
        if (_animationStateMachine.CurrentState.StateName == "erupt_loop")
        {
            Timer = 0f;
            if (_bigVent)
            {
                // The large vent passes 120 to SpawnParticles and the small vent passes 40, so the
                // large vent gets three times the argument. Each spawned particle is a coin flip
                // between the two dust sheets.
                DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(Entity.Fdt, 120, () =>
                {
                    if(DorleZa.Shared.Helpers.RandomHelper.NextBool(Globals.ParticleRandom))
                        CreateLowerDustEffectParticles(true);
                    else
                        CreateLowerDustGenericParticles(true);
                });
            }
            else
            {
                DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(Entity.Fdt, 40, () =>
                {
                    if(DorleZa.Shared.Helpers.RandomHelper.NextBool(Globals.ParticleRandom))
                        CreateLowerDustEffectParticles(false);
                    else
                        CreateLowerDustGenericParticles(false);
                });
            }
        }
    }

    /// <summary>
    /// Allocates one particle slot and fills every component array at that index, with a mask
    /// enabling animation, acceleration and friction. A single random direction sets both the
    /// sprite angle and the velocity. The particle lives 1 unit at a time scale of 0.8 to 1.2 and
    /// is drawn at half alpha.
    /// </summary>
    private void CreateLowerDustEffectParticles(bool big)
    {
        var particleIndex = Calratec.Graphics.ParticleSystem.NewParticle();
        Calratec.Graphics.ParticleSystem.Mask[particleIndex] =
            Calratec.Graphics.ParticleMasks.Animated | Calratec.Graphics.ParticleMasks.Acceleration |
            Calratec.Graphics.ParticleMasks.Friction;
        var dir = DorleZa.Shared.Helpers.RandomHelper.NextVector2(Globals.ParticleRandom);
        Calratec.Graphics.ParticleSystem.General[particleIndex] = new Calratec.Graphics.General()
        {
            MaxLifeLength = 1f,
            TimeScale = DorleZa.Shared.Helpers.RandomHelper.NextFloat(Globals.ParticleRandom, 0.8f, 1.2f)
        };
        Calratec.Graphics.ParticleSystem.Drawable[particleIndex] = new Calratec.Graphics.Drawable()
        {
            Sprite = DustEffectSpriteSheet,
            Frame = 0,
            Offset = new Vector3(0f, 1f, 0f),
            Vertical = false,
            Color = new Vector4(1f, 1f, 1f, 0.5f),
            SortOffset = 0f
        };
        // Next(3) yields 0, 1 or 2, which selects one of the three frame rows.
        var ind = Globals.ParticleRandom.Next(3);
        Calratec.Graphics.ParticleSystem.Animation[particleIndex] = new Calratec.Graphics.ParticleAnimation()
        {
            FrameAnimation = ind == 0 ? DustEffectAnimation : ind == 1 ? DustEffectAnimation2 : DustEffectAnimation3, TimeScale = 1f
        };
        Calratec.Graphics.ParticleSystem.Position[particleIndex] = new Calratec.Graphics.Position()
        {
            Vector =  Entity.Position,
            Angle = dir.ToAngle()
        };
        // Initial speed is 120 for the large vent and 80 for the small one. AirFriction below uses
        // the same number.
        Calratec.Graphics.ParticleSystem.Velocity[particleIndex] = new Calratec.Graphics.Velocity()
        {
            Vector = dir.ToVector3Xy() * (big ? 120 : 80)
        };
        // Adds a small random drift, a random vector scaled by 8, on top of the outward velocity.
        Calratec.Graphics.ParticleSystem.Acceleration[particleIndex] =
            new Calratec.Graphics.AccelerationComponent()
            {
                Acceleration =
                    DorleZa.Shared.Helpers.RandomHelper.NextVector2(Globals.ParticleRandom).ToVector3Xy() * 8f
            };
        Calratec.Graphics.ParticleSystem.Friction[particleIndex] = new Calratec.Graphics.Friction()
        {
            AirFriction = (big ? 120 : 80)
        };
    }
    
    /// <summary>
    /// Same as CreateLowerDustEffectParticles but using the dustgeneric sheet and its three rows of seven
    /// frames.
    /// </summary>
    private void CreateLowerDustGenericParticles(bool big)
    {
        var particleIndex = Calratec.Graphics.ParticleSystem.NewParticle();
        Calratec.Graphics.ParticleSystem.Mask[particleIndex] =
            Calratec.Graphics.ParticleMasks.Animated | Calratec.Graphics.ParticleMasks.Acceleration |
            Calratec.Graphics.ParticleMasks.Friction;
        var dir = DorleZa.Shared.Helpers.RandomHelper.NextVector2(Globals.ParticleRandom);
        Calratec.Graphics.ParticleSystem.General[particleIndex] = new Calratec.Graphics.General()
        {
            MaxLifeLength = 1f,
            TimeScale = DorleZa.Shared.Helpers.RandomHelper.NextFloat(Globals.ParticleRandom, 0.8f, 1.2f)
        };
        Calratec.Graphics.ParticleSystem.Drawable[particleIndex] = new Calratec.Graphics.Drawable()
        {
            Sprite = DustGenericSpriteSheet,
            Frame = 0,
            Offset = new Vector3(0f, 1f, 0f),
            Vertical = false,
            Color = new Vector4(1f, 1f, 1f, 0.5f),
            SortOffset = 0f
        };
        var ind = Globals.ParticleRandom.Next(3);
        Calratec.Graphics.ParticleSystem.Animation[particleIndex] = new Calratec.Graphics.ParticleAnimation()
        {
            FrameAnimation = ind == 0 ? DustGenericAnimation : ind == 1 ? DustGenericAnimation2 : DustGenericAnimation3, TimeScale = 1f
        };
        Calratec.Graphics.ParticleSystem.Position[particleIndex] = new Calratec.Graphics.Position()
        {
            Vector = Entity.Position,
            Angle = dir.ToAngle()
        };
        Calratec.Graphics.ParticleSystem.Velocity[particleIndex] = new Calratec.Graphics.Velocity()
        {
            Vector = dir.ToVector3Xy() * (big ? 120 : 80)
        };
        Calratec.Graphics.ParticleSystem.Acceleration[particleIndex] =
            new Calratec.Graphics.AccelerationComponent()
            {
                Acceleration =
                    DorleZa.Shared.Helpers.RandomHelper.NextVector2(Globals.ParticleRandom).ToVector3Xy() * 8f
            };
        Calratec.Graphics.ParticleSystem.Friction[particleIndex] = new Calratec.Graphics.Friction()
        {
            AirFriction = (big ? 120 : 80)
        };
    }
    
    /// <summary>
    /// Enables the point light and scales both colour and radius by strength. For example, strength
    /// 0.5 gives colour (5, 3.25, 0) and a radius of half of GetRadius plus 12.
    /// TimeSystem.UpdateTimeBasedLight runs after all properties are set.
    /// </summary>
    private void SetLightProperties(float strength)
    {
        Entity.SetFlag(Shared.Entity.Components.Component.RenderLightSource);
        Entity.LightSourceColor = new Vector3(10,6.5f,0f)*strength;
        Entity.LightSourceAttenuation = new Vector3(0.5f,36f,0);
        Entity.LightSourceDrawEntityShadows = false;
        Entity.LightSourceSelfShadow = false;
        Entity.LightSourceDrawShadows = false;
        Entity.LightSourceOffset = new Vector3(0, 0, 0f);
        Entity.LightSourceRadius = (ServerSulphurVentController.GetRadius(_bigVent) + 12f)*strength;
        Entity.LightSourceHardness = 0.33f;
        Entity.LightSourceType = Shared.Entity.Components.LightSourceComponentType.Point;
        Calratec.GameModels.Managers.TimeSystem.UpdateTimeBasedLight(
            Entity);
    }
    
    public override void BeforeRender()
    {
        if(Globals.CreatorMode) return;
        // In the resting states the light fades on Timer. At Timer 0 it is at full strength, it
        // eases to 0 by 0.3, and from 0.3 onward the light flag is removed entirely.
        if(_animationStateMachine.CurrentState.StateName is "inactive" or "erupt_to_inactive")
        {
            if (Timer >= 0.3f)
            {
                Entity.RemoveFlag(Shared.Entity.Components.Component.RenderLightSource);
            }
            else
            {
                var strength = InterpolationHelperExtemsion.CubeOut(DorleZa.Shared.Helpers.CandideMathHelper.From1To0Between(Timer, 0f, 0.3f));
                SetLightProperties(strength);
            }

            // For small vents only, any entity in the circle that CanEntityBlockVent accepts makes
            // the method return before Draw, so the vent is not drawn. Light settings applied
            // above still stand.
            if (!_bigVent)
            {
                foreach (var entity in Entity.System.GetEntitiesTouchingCircleArea(Entity.Position2, 4f, 0f, 60f))
                {
                    if (ServerSulphurVentController.CanEntityBlockVent(Entity, entity))
                    {
                        return;
                    }
                }
            }
        }
        else if(_animationStateMachine.CurrentState.StateName == "erupt")
        {
            // During erupt the light ramps from 0 up toward full, following QuadIn of the
            // animation's progress.
            var strength = InterpolationHelperExtemsion.QuadIn(_animationStateMachine.CurrentState.GetAnimationProgress());
            SetLightProperties(strength);
        }
        else
        {
            SetLightProperties(1f);
        }
        // Reached in every state except the blocked-small-vent early return.
        _animationStateMachine.Draw(Entity);
    }
}
