/*
 * Runs a campfire that is lit only when the player placed it or its IsInSpawn parameter is set. A
 * lit fire gets a flame particle emitter, a flickering light and a looping flame sound, all driven
 * from a timer in Update. An unlit fire has its fire-ignition components removed. Interacting
 * opens the secondary crafting window, passing the entity's crafting flags only when it carries
 * the crafting station component. Damage to a player-placed fire advances its emitter by half a
 * second.
 */
using System;
using Calratec.CandideUI;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Particles;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(bool), "IsInSpawn", false)]
public class CampfireController : InteractableFurnitureController
{
    private ParticleEmitter _emitter;
    private float _fireTimer;
    private bool _isInSpawn;
    private AudioEvent _audioEvent;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _isInSpawn = Parameters.GetBool("IsInSpawn", false);

        if (PlacedByPlayer || _isInSpawn)
        {
            // A random start time desynchronises the flicker between campfires.
            _fireTimer = RandomHelper.NextFloat(Globals.ParticleRandom);
            _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("flame_small");
        }
        else
        {
            // An unlit campfire loses both ignite components, so fire and ricochet fire no longer
            // act on it.
            Entity.MaskRef.RemoveFlag(Component.IgniteWithFire);
            Entity.MaskRef.RemoveFlag(Component.IgniteWithRicochetFire);
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (PlacedByPlayer || _isInSpawn)
        {
            _fireTimer += Entity.Fdt;

            // A single flicker value scales all colour channels. Red is weighted 1.5 and blue 0.2,
            // and everything is then multiplied by 2.5.
            var flicker = EffectHelper.FlickerHelper(_fireTimer, 2.0f, 0.05f, 1);

            Entity.LightSourceColor = new Vector3(flicker * 1.5f, flicker, flicker * 0.2f) * 2.5f;
            Entity.LightSourceRadius = 96;
            Entity.LightSourceAttenuation = new Vector3(1, 1024, 64);
            // This runs after the base light values are set, so the time system adjusts the final
            // flickered light.
            TimeSystem.UpdateTimeBasedLight(Entity);

            var particleOffes = new Vector3(0, 0, 8);
            _emitter.Position = Entity.Position + particleOffes;
            _emitter.Update(Entity.Fdt);
            // Each axis samples the flicker at a different time offset, so the light jitters
            // independently in X, Y and Z around (0, 16, 8).
            Entity.LightSourceOffset = new Vector3(0, 16, 8) +
                                       new Vector3(
                                           EffectHelper.FlickerHelper(_fireTimer, 1, 1, 0),
                                           EffectHelper.FlickerHelper(_fireTimer + 123423, 1, 1, 0),
                                           EffectHelper.FlickerHelper(_fireTimer + 64323, 1, 1, 0));
            
            // The flame sound is created once, on the first lit frame. It is restarted whenever it
            // has stopped playing, and it follows the entity each frame.
            _audioEvent ??= AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/effects/flames", false, 1, 1),
                false, false, Entity);
            if (!_audioEvent.Playing)
            {
                _audioEvent?.Play();
            }
            _audioEvent?.SetPosition(Entity.Position);
            _audioEvent?.Update(Entity.Fdt);
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);

        if (damageResult.TotalDamageTaken <= 0) return;
        
        if (PlacedByPlayer)
        {
            // A half-second step on the emitter gives a burst of flame particles on a hit.
            _emitter.Update(0.5f);
        }
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (PlayerUi.DisallowMoreInteractions) return;

        // A fire that is not a crafting station gets an empty flag list.
        PlayerUi.ShowSecondaryCraftingWindow(Entity.Mask.HasFlag(Component.IsCraftingStation) ? Entity.CraftingStationFlags : Array.Empty<string>(), Entity, 32);
    }
}
