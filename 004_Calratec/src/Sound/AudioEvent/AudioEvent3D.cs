/*
 * Positional event: SetPosition adds the current interior world's position before converting to
 * FMOD screen space, and each Update sends the stored attributes to the instance.
 */
using Calratec.Toolkit;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.AudioEvent;

internal class AudioEvent3D : AudioEvent
{
    internal AudioEvent3D(AudioEventArgs args) : base(args)
    {
    }

    public override void SetPosition(Vector3 position)
    {
        EventAttributes.position = (position + OldInteriorWorldHandler.CurrentWorld.Position.ToVector2().ToVector3Xy())
            .ToFmodScreenSpace();
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        var attributes = EventAttributes;
        EventInstance.set3DAttributes(attributes);
    }
}
