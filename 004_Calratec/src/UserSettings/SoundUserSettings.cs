/*
 * Stores master, music, sound-effects and ambience volumes in sound.json and pushes every change
 * straight into SoundPlayer. Unlike the other categories, each setter sets HasChanges even when
 * the value is unchanged. Music, effects and ambience go through SetSoundGroupVolume, which treats
 * zero as mute; master volume is set directly with no mute handling. ApplySettings replays all
 * four values after a file load.
 */
using Calratec.Sound;

namespace Calratec.UserSettings;

public class SoundUserSettings : UserSettingsCategory<SoundUserSettings>
{
    protected override string GetSettingsFilePath()
    {
        return "sound.json";
    }

    private float _masterVolume;
    private float _musicVolume;
    private float _soundEffectsVolume;
    private float _ambienceVolume;

    public float MasterVolume
    {
        get => _masterVolume;

        set
        {
            _masterVolume = value;
            SoundPlayer.SetVolume(SoundPlayer.SoundGroup.Master, value);
            HasChanges = true;
        }
    }

    public float MusicVolume
    {
        get => _musicVolume;

        set
        {
            _musicVolume = value;
            SetSoundGroupVolume(SoundPlayer.SoundGroup.Music, value);
            HasChanges = true;
        }
    }

    public float SoundEffectsVolume
    {
        get => _soundEffectsVolume;
        
        set
        {
            _soundEffectsVolume = value;
            SetSoundGroupVolume(SoundPlayer.SoundGroup.SoundEffects, value);
            HasChanges = true;
        }
    }
    
    public float AmbienceVolume
    {
        get => _ambienceVolume;
        
        set
        {
            _ambienceVolume = value;
            SetSoundGroupVolume(SoundPlayer.SoundGroup.Ambience, value);
            HasChanges = true;
        }
    }

    /// <summary>
    /// Zero mutes the group and returns without setting a volume, so SoundPlayer keeps the group's
    /// previous level; any other value first lifts a mute, then sets the volume. For example, music
    /// 0 mutes, and a later 0.5 unmutes and sets 0.5.
    /// </summary>
    private static void SetSoundGroupVolume(SoundPlayer.SoundGroup soundGroup, float value)
    {
        if (value == 0)
        {
            SoundPlayer.SetMute(soundGroup, true);
            return;
        }

        if (SoundPlayer.GetMute(soundGroup))
        {
            SoundPlayer.SetMute(soundGroup, false);
        }
        
        SoundPlayer.SetVolume(soundGroup, value);
    }

    protected override SoundUserSettings CreateDefault()
    {
        var settings = new SoundUserSettings();
        settings.SetDefault();
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();

        // Defaults are written to fields rather than through setters, so building them sends
        // nothing to SoundPlayer: master and effects 1, ambience 0.6, music 0.8.
        _masterVolume = 1;
        _soundEffectsVolume = 1F;
        _ambienceVolume = .6F;
        _musicVolume = .8F;
    }

    public override void Load(SoundUserSettings settings)
    {
        base.Load(settings);

        // The setters are used here, so loading pushes each volume to SoundPlayer at once and sets
        // HasChanges.
        MasterVolume = settings.MasterVolume;
        SoundEffectsVolume = settings.SoundEffectsVolume;
        MusicVolume = settings.MusicVolume;
        AmbienceVolume = settings.AmbienceVolume;
    }

    public override SoundUserSettings Clone()
    {
        return new SoundUserSettings
        {
            IsDefault = IsDefault,
            _masterVolume = MasterVolume,
            _soundEffectsVolume = SoundEffectsVolume,
            _ambienceVolume = AmbienceVolume,
            _musicVolume = MusicVolume
        };
    }

    public override void ApplySettings()
    {
        SetSoundGroupVolume(SoundPlayer.SoundGroup.Music, MusicVolume);
        SetSoundGroupVolume(SoundPlayer.SoundGroup.SoundEffects, SoundEffectsVolume);
        SetSoundGroupVolume(SoundPlayer.SoundGroup.Ambience, AmbienceVolume);
        SoundPlayer.SetVolume(SoundPlayer.SoundGroup.Master, MasterVolume);
    }
}
