/*
 * Keeps the last network connection details (IP address, port, password and host password) as
 * nullable strings, saved to network.json through the generic settings base. Each setter ignores
 * an unchanged value and otherwise sets HasChanges, which SaveToFile uses to mark the stored copy
 * as non-default. ApplySettings is empty, so these values take effect only where other code reads
 * them.
 */
namespace Calratec.UserSettings;

public class NetworkUserSettings : UserSettingsCategory<NetworkUserSettings>
{
    protected override string GetSettingsFilePath()
    {
        return "network.json";
    }

    /// <summary>
    /// Clone and SetDefault write these fields directly, bypassing the setters, so they leave
    /// HasChanges untouched.
    /// </summary>
    private string? _lastPassword;
    private string? _lastHostPassword;
    private string? _lastPort;
    private string? _lastIpAddress;

    public string? LastIpAddress
    {
        get
        {
            return _lastIpAddress;
        }
        set
        {
            if(_lastIpAddress == value)
                return;
            _lastIpAddress = value;
            HasChanges = true;
        }
    }

    public string? LastPort
    {
        get
        {
            return _lastPort;
        }
        set
        {
            if(_lastPort == value)
                return;
            _lastPort = value;
            HasChanges = true;
        }
    }

    public string? LastPassword
    {
        get
        {
            return _lastPassword;
        }
        set
        {
            if(_lastPassword == value)
                return;
            _lastPassword = value;
            HasChanges = true;
        }
    }

    public string? LastHostPassword
    {
        get
        {
            return _lastHostPassword;
        }
        set
        {
            if(_lastHostPassword == value)
                return;
            _lastHostPassword = value;
            HasChanges = true;
        }
    }

    protected override NetworkUserSettings CreateDefault()
    {
        var settings = new NetworkUserSettings();
        settings.SetDefault();
        return settings;
    }

    public override NetworkUserSettings Clone() 
    {
        // The copy's fields are assigned directly, so the base constructor's HasChanges = false
        // stands and the clone starts unchanged; HasChanges itself is not copied.
        return new NetworkUserSettings
        {
            IsDefault = IsDefault,
            _lastPassword = LastPassword,
            _lastHostPassword = LastHostPassword,
            _lastPort = LastPort,
            _lastIpAddress = LastIpAddress
        };
    }

    public override void ApplySettings()
    {
    }

    protected override void SetDefault()
    {
        base.SetDefault();
        _lastPassword = null;
        _lastHostPassword = null;
        // The port is kept as text, defaulting to the string "8050", while the other three fields
        // start null.
        _lastPort = 8050.ToString();
        _lastIpAddress = null;
    }

    public override void Load(NetworkUserSettings settings)
    {
        base.Load(settings);
        
        
        // Copying through the setters means HasChanges is set only when some loaded value differs
        // from the current one.
        LastPassword = settings.LastPassword;
        LastHostPassword = settings.LastHostPassword;
        LastPort = settings.LastPort;
        LastIpAddress = settings.LastIpAddress;
    }
}
