/*
 * One instance is shared by several users through a counter: each user increments when it needs
 * the sound and decrements when done, and the instance plays while the count is above zero. The
 * instance is created once and never released here, so reaching zero only fades it out and the
 * next increment starts it again. Play and Stop do nothing, which leaves the counter as the only
 * control.
 */
using System;

namespace Calratec.Sound.AudioEvent;

internal class SemaphoricAudioEvent2D : AudioEvent
{
    public SemaphoricAudioEvent2D(AudioEventArgs args) : base(new AudioEventArgs(args.EventName, false, args.Volume, args.Pitch))
    {
        // The instance is made here whatever args.Play says; only the first increment starts it.
        SoundPlayer.Errcheck(EventDescriptionCache.GetValidated(EventName).createInstance(out EventInstance));
        EventInstance.setVolume(Volume);
        EventInstance.setPitch(Pitch);
    }
    
    /// <summary>
    /// Only the first increment after zero starts the instance; later ones just count.
    /// </summary>
    public void IncrementSemaphore()
    {
        _semaphore++;
        if (ShouldBePlaying == false)
        {
            ShouldBePlaying = true;
            EventInstance.start();
            Playing = true;
        }
    }

    public void DecrementSemaphore()
    {
        // Each decrement must match an earlier increment; going below zero throws.
        _semaphore--;
        if (_semaphore == 0)
        {
            ShouldBePlaying = false;
            EventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            Playing = false;
        }
        else if (_semaphore < 0)
        {
            throw new ArgumentOutOfRangeException("_semaphore", _semaphore, "Semaphore can't be less than 0!");
        }
    }
    
    public override void Play()
    {
        
    }

    public override void Stop(bool allowFadeOut = true)
    {
        
    }

    public override void SetVolume(float volume)
    {
        // The value is queued rather than applied and reaches FMOD on the next Update.
        Volume = volume;
        _updatedProps = true;
    }

    public override void SetPitch(float pitch)
    {
        Pitch = pitch;
        _updatedProps = true;
    }

    public override void Update(float dt)
    {
        if (_updatedProps)
        {
            EventInstance.setVolume(Volume);
            EventInstance.setPitch(Pitch);
            _updatedProps = false;
        }
    }

    private int _semaphore;
    private bool _updatedProps;
}
