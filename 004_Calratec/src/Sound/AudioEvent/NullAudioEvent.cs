/*
 * Singleton event that makes every virtual playback, setter and update call do nothing, with
 * GetPosition returning zero.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Sound.AudioEvent;

public class NullAudioEvent : AudioEvent
{
    public static readonly NullAudioEvent Instance = new NullAudioEvent();
    
    /// <summary>
    /// The name-only base constructor builds no FMOD instance, so HasStoppedPlaying, which is not
    /// overridden, reports true.
    /// </summary>
    private NullAudioEvent() : base("no audio")
    {
    }

    public override void Play()
    {
        
    }

    public override void Play(FmodParameter fmodParameter)
    {
        
    }

    public override void PlayIfStopped()
    {
    }

    public override void PlayIfStopped(FmodParameter fmodParameter)
    {
    }

    public override void SetPosition(Vector3 position)
    {
    }

    public override Vector2 GetPosition()
    {
        return default;
    }

    public override void SetVolume(float volume)
    {
    }

    public override void SetPitch(float pitch)
    {
    }

    public override void Stop(bool allowFadeOut = true)
    {
        
    }

    public override void Update(float dt)
    {
    }
}
