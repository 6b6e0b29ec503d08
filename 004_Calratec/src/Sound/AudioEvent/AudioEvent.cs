/*
 * Wraps one FMOD Studio event instance together with the volume, pitch and 3D attributes meant for
 * it. Playing creates a new instance from the description that EventDescriptionCache.GetValidated
 * returns, applies the stored volume and pitch, and starts it; stopping fades or cuts the instance
 * and releases it. Volume and pitch are kept even while no instance is valid, so the next instance
 * starts with them. The base class never sends EventAttributes to FMOD; subclasses that need
 * positional sound do that in Update.
 */
using System;
using Calratec.Toolkit;
using Calratec.World;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared;

namespace Calratec.Sound.AudioEvent;

[DoNotSerialize]
public abstract class AudioEvent
{
    /// <summary>
    /// Shared do-nothing event for callers that need an AudioEvent but no sound.
    /// </summary>
    public static readonly NullAudioEvent Null = NullAudioEvent.Instance;

    /// <summary>
    /// Among the classes shown, only SemaphoricAudioEvent2D reads or writes this.
    /// </summary>
    protected bool ShouldBePlaying;
    protected float Pitch;
    protected float Volume;

    public float CurrentVolume => Volume;
    public float CurrentPitch => Pitch;
    
    public bool Playing { get; protected set; }

    protected FMOD.Studio.EventInstance EventInstance;
    public readonly string EventName;

    /// <summary>
    /// When args.Play is set the instance starts before EventAttributes is assigned; the attributes
    /// then default to the origin, facing +z with up as -y.
    /// </summary>
    internal AudioEvent(AudioEventArgs args)
    {
        EventName = args.EventName;
        Volume = args.Volume;
        Pitch = args.Pitch;

        if (args.Play)
        {
            CreateAndPlayInstance();
        }
        
        EventAttributes = new FMOD.ATTRIBUTES_3D
        {
            position = new FMOD.VECTOR
            {
                x = 0, y = 0, z = 0
            },
            velocity = new FMOD.VECTOR
            {
                x = 0, y = 0, z = 0
            },
            forward = new FMOD.VECTOR
            {
                x = 0, y = 0, z = 1
            },
            up = new FMOD.VECTOR
            {
                x = 0, y = -1, z = 0
            }
        };
    }

    /// <summary>
    /// Creates no instance; volume, pitch and attributes stay at their default zero values.
    /// </summary>
    internal AudioEvent(string eventName)
    {
        EventName = eventName;
    }

    protected FMOD.ATTRIBUTES_3D EventAttributes;

    public virtual void Play()
    {
        // Releasing the old instance first keeps it from playing on once its handle is
        // overwritten.
        Stop();
        CreateAndPlayInstance();
    }

    public virtual void Play(FmodParameter fmodParameter)
    {
        Play();
        SetFmodParameter(fmodParameter);
    }
    
    /// <summary>
    /// Only Stop clears Playing, so an instance that ended by itself still counts as playing and is
    /// not restarted.
    /// </summary>
    public virtual void PlayIfStopped()
    {
        if (Playing)
        {
            return;
        }
        CreateAndPlayInstance();
    }

    /// <summary>
    /// Asks FMOD instead of the flag: a finished or missing instance is replaced, while a live one
    /// only gets the new parameter.
    /// </summary>
    public virtual void PlayIfStopped(FmodParameter fmodParameter)
    {
        if (HasStoppedPlaying() == false)
        {
            SetFmodParameter(fmodParameter);
        }
        else
        {
            Stop();
            CreateAndPlayInstance();
            SetFmodParameter(fmodParameter);    
        }
    }

    private void CreateAndPlayInstance()
    {
        var description = EventDescriptionCache.GetValidated(EventName); 
        
        // Only createInstance goes through Errcheck; the volume, pitch and start results are not
        // checked.
        SoundPlayer.Errcheck(description.createInstance(out var instance));
        EventInstance = instance;
        EventInstance.setVolume(Volume);
        EventInstance.setPitch(Pitch);

        EventInstance.start();

        Playing = true;
    }

    public virtual void SetPosition(Vector3 position)
    {
        EventAttributes.position = position.ToFmodScreenSpace();
    }

    public virtual Vector2 GetPosition()
    {
        // x comes from FMOD x, and y from the sum of FMOD y and z, each divided by
        // SharedGlobals.InverseTileSize.
        return new Vector2(
            EventAttributes.position.x / SharedGlobals.InverseTileSize,
            (EventAttributes.position.y + EventAttributes.position.z) / SharedGlobals.InverseTileSize
        );
    }

    public virtual void SetVolume(float volume)
    {
        Volume = volume;
        if (EventInstance.isValid())
        {
            SoundPlayer.Errcheck(EventInstance.setVolume(volume));
        }
    }

    public virtual void SetPitch(float pitch)
    {
        Pitch = pitch;
        if (EventInstance.isValid())
        {
            SoundPlayer.Errcheck(EventInstance.setPitch(pitch));
        }
    }

    public void SetFmodParameter(FmodParameter parameter)
    {
        EventInstance.setParameterByName(parameter.ParameterName, parameter.Value, parameter.IgnoreSeekSpeed);
    }
    
    public virtual void Stop(bool allowFadeOut = true)
    {
        if (EventInstance.isValid())
        {
            EventInstance.stop(allowFadeOut ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT :  FMOD.Studio.STOP_MODE.IMMEDIATE);
            EventInstance.release();
            Playing = false;
        }
    }
    
    public virtual void Update(float dt)
    {
        
    }

    public TimeSpan GetPlaybackPosition()
    {
        EventInstance.getTimelinePosition(out var pos);
        var timeSpan = TimeSpan.FromMilliseconds(pos);
        return timeSpan;
    }

    /// <summary>
    /// True when no valid instance exists or FMOD reports STOPPED; the starting, playing,
    /// sustaining or stopping states give false.
    /// </summary>
    public bool HasStoppedPlaying()
    {
        if (EventInstance.isValid())
        {
            EventInstance.getPlaybackState(out var state);
            if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
                return true;
            }
        }
        else
        {
            // Event Instance does not exist (voice throttling)
            return true;
        }

        return false;
    }

    public void Unload()
    {
        // The notice to SoundPlayer is skipped while IsUnloadingSounds is set; the stop happens
        // either way.
        if (SoundPlayer.IsUnloadingSounds == false)
        {
            SoundPlayer.AudioEventUnloaded(this);    
        }
        
        Stop();
    }
}
