/*
 * Spins the entity's mesh about the Z axis at spin_speed radians per second and plays an ambient
 * sound that follows the entity. WorldLoad creates and starts the sound and EntityUnload unloads
 * it, and Update skips the sound while it does not exist.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter(typeof(float), "spin_speed", 1f)]
public class WaterWheelController : AbstractController
{
    public float SpinSpeed = 1;
    public float Rotation;

    AudioEvent? _audioEvent;

    public override void EntityInitialize()
    {
        SpinSpeed = Parameters.GetFloat("spin_speed", 1);
    }

    public override void EntityUnload()
    {
        _audioEvent?.Unload();
    }

    public override void WorldLoad()
    {
        _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/environment/ancient_temple/water_wheel", false, 0.8f, 1f), false, false, null);
        _audioEvent.Play();
    }

    public override void Update(GameTime gameTime)
    {
        var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

        if (_audioEvent != null)
        {
            _audioEvent.SetPosition(Entity.Position);
            _audioEvent.Update(dt);
        }
                
        // Uses the frame's elapsed game time. Rotation keeps growing and is never wrapped.
        Rotation += SpinSpeed * dt;
        Matrix.CreateRotationZ(Rotation, out Entity.MeshTransformMatrixRef);
    }
}
