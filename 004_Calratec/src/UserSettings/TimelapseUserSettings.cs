/*
 * Keeps the timelapse on/off flag, target directory and time span, saved to timelapse.json. Each
 * setter skips unchanged values and otherwise sets HasChanges; ApplySettings does nothing.
 */
namespace Calratec.UserSettings;

public class TimelapseUserSettings : UserSettingsCategory<TimelapseUserSettings>
{
    protected override string GetSettingsFilePath()
    {
        return "timelapse.json";
    }

    private bool _timelapseEnabled;
    /// <summary>
    /// Starts as an empty string in defaults, not null; the setter compares strings by value.
    /// </summary>
    private string _timelapseDirectory;
    private TimeSpan _timelapseTime;
    
    public bool TimelapseEnabled
    {
        get => _timelapseEnabled;
        set
        {
            if(_timelapseEnabled == value)
                return;

            _timelapseEnabled = value;
            HasChanges = true;
        }
    }
    
    public string TimelapseDirectory
    {
        get => _timelapseDirectory;
        set
        {
            if(value == _timelapseDirectory)
                return;

            _timelapseDirectory = value;
            HasChanges = true;
        }
    }

    public TimeSpan TimelapseTime
    {
        get => _timelapseTime;
        set
        {
            if(_timelapseTime == value)
                return;

            _timelapseTime = value;
            HasChanges = true;
        }
    }
    
    protected override TimelapseUserSettings CreateDefault()
    {
        var settings = new TimelapseUserSettings();
        settings.SetDefault();
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();
        _timelapseEnabled = false;
        _timelapseDirectory = string.Empty;
        // Defaults are disabled, an empty directory and a span of five seconds.
        _timelapseTime = TimeSpan.FromSeconds(5);
    }

    public override TimelapseUserSettings Clone()
    {
        // Fields are set directly, so the copy starts with HasChanges false.
        return new TimelapseUserSettings
        {
            IsDefault = IsDefault,
            _timelapseEnabled = TimelapseEnabled,
            _timelapseDirectory = TimelapseDirectory,
            _timelapseTime = TimelapseTime,
        };
    }

    public override void ApplySettings()
    {
    }

    public override void Load(TimelapseUserSettings settings)
    {
        base.Load(settings);

        // Copying through the setters sets HasChanges only when a loaded value differs from the
        // current one.
        TimelapseEnabled = settings.TimelapseEnabled;
        TimelapseDirectory = settings.TimelapseDirectory;
        TimelapseTime = settings.TimelapseTime;
    }
}
