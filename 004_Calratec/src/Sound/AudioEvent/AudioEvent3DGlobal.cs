/*
 * Event pinned to the listener: each Update moves it to SoundPlayer.ListenerPosition at z zero and
 * sends the attributes to the instance.
 */
using Calratec.Toolkit;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.AudioEvent;

internal class AudioEvent3DGlobal : AudioEvent
{
    internal AudioEvent3DGlobal(AudioEventArgs args) : base(args)
    {
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        var position = new Vector3(SoundPlayer.ListenerPosition.X, SoundPlayer.ListenerPosition.Y, 0f).ToFmodScreenSpace();
        EventAttributes.position = position;
        EventInstance.set3DAttributes(EventAttributes);
    }
}
