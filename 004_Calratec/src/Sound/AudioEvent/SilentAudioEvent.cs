/*
 * Named event that produces no sound: Play and Stop only set or clear Playing, while the setters,
 * Update and Play with a parameter do nothing.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Sound.AudioEvent;

internal class SilentAudioEvent(string eventName) : AudioEvent(eventName)
{
    public override void Play()
    {
        Playing = true;
    }

    public override void SetPitch(float pitch)
    {
    }

    public override void SetPosition(Vector3 position)
    {
    }

    public override void SetVolume(float volume)
    {
    }

    public override void Stop(bool allowFadeOut = true)
    {
        Playing = false;
    }

    public override void Update(float dt)
    {
    }

    public override void Play(FmodParameter fmodParameter)
    {
    }
}
