/*
 * Water wheel that reads its spin speed from the spin_speed parameter and, on each world load,
 * creates and plays a water wheel sound event that EntityUnload releases.
 */
namespace Calratec.Entities.Controllers.Other;
using DorleZa.Shared.Attributes;
using Database;
using Microsoft.Xna.Framework;
using Multiplayer;
using Shared.Entity.Base;
using Sound;
using Sound.AudioEvent;

[ControllerParameter(typeof(float), "spin_speed", 1)]
public class NewWaterWheelController : AbstractController
{
    public float Rotation = 0;


    public float SpinSpeed = 1;

    private AudioEvent _audioEvent;
    public override void EntityInitialize()
    {
        SpinSpeed = Parameters.GetFloat("spin_speed", 1);
    }

    public override void EntityUnload()
    {
        // The event exists only after WorldLoad, so an entity unloaded before that has none.
        _audioEvent?.Unload();
    }

    public override void WorldLoad()
    {
        // The sound plays once per world load, and it does not follow the
        // entity's position.
        _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/environment/ancient_temple/water_wheel", false, 0.8f, 1f));
        _audioEvent.Play();
    }
}
