/*
 * Holds twelve interface, developer and convenience toggles stored in misc.json and hands the
 * display-related ones to global flags and subsystems when applied. Setters flag only real
 * changes, Load copies a stored instance through them, and Clone copies all twelve backing fields
 * directly. ApplySettings also recomputes the player view area and installs or removes the
 * on-screen warning callbacks.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Saving;
using Calratec.LegacyUI;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Microsoft.Xna.Framework;

namespace Calratec.UserSettings;

public class MiscUserSettings : UserSettingsCategory<MiscUserSettings>
{
    private bool _ultraWideMode;
    private bool _recordingMode;
    private bool _visualDeveloperWarnings;
    private bool _enableDeveloperConsole;
    private bool _hideMouse;
    private bool _disableHud;
    private bool _disableHighlights;
    private bool _showPlayerNames;
    private bool _unlockChatWindow;
    private bool _unlockHealthBarWindow;
    private bool _autoSave;
    private bool _hardwareCursor;

    protected override string GetSettingsFilePath()
    {
        return "misc.json";
    }

    public bool HideMouse
    {
        get => _hideMouse;
        set
        {
            // Equal values return early, so HasChanges is raised only by real changes; every
            // setter in this class follows this pattern.
            if (_hideMouse == value)
            {
                return;
            }

            _hideMouse = value;
            HasChanges = true;
        }
    }

    public bool HardwareCursor
    {
        get => _hardwareCursor;
        set
        {
            if (_hardwareCursor == value)
            {
                return;
            }

            _hardwareCursor = value;
            HasChanges = true;
        }
    }

    public bool DisableHud
    {
        get => _disableHud;
        set
        {
            if (_disableHud == value)
            {
                return;
            }

            _disableHud = value;
            HasChanges = true;
        }
    }

    public bool DisableHighlights
    {
        get => _disableHighlights;
        set
        {
            if (_disableHighlights == value)
            {
                return;
            }

            _disableHighlights = value;
            HasChanges = true;
        }
    }

    public bool EnableDeveloperConsole
    {
        get => _enableDeveloperConsole;
        set
        {
            if (_enableDeveloperConsole == value)
            {
                return;
            }

            _enableDeveloperConsole = value;
            HasChanges = true;
        }
    }

    public bool VisualDeveloperWarnings
    {
        get => _visualDeveloperWarnings;
        set
        {
            if (_visualDeveloperWarnings == value)
            {
                return;
            }

            _visualDeveloperWarnings = value;
            HasChanges = true;
        }
    }

    public bool UltraWideMode
    {
        get => _ultraWideMode;
        set
        {
            if (_ultraWideMode == value)
            {
                return;
            }

            _ultraWideMode = value;
            HasChanges = true;
        }
    }

    public bool RecordingMode
    {
        get => _recordingMode;
        set
        {
            if (_recordingMode == value)
            {
                return;
            }

            _recordingMode = value;
            HasChanges = true;
        }
    }

    public bool ShowPlayerNames
    {
        get => _showPlayerNames;
        set
        {
            if (_showPlayerNames == value)
            {
                return;
            }

            _showPlayerNames = value;
            HasChanges = true;
        }
    }

    public bool UnlockChatWindow
    {
        get => _unlockChatWindow;
        set
        {
            if (_unlockChatWindow == value)
            {
                return;
            }

            _unlockChatWindow = value;
            HasChanges = true;
        }
    }

    public bool UnlockHealthBarWindow
    {
        get => _unlockHealthBarWindow;
        set
        {
            if (_unlockHealthBarWindow == value)
            {
                return;
            }

            _unlockHealthBarWindow = value;
            HasChanges = true;
        }
    }

    public bool AutoSave
    {
        get => _autoSave;
        set
        {
            if (_autoSave == value)
            {
                return;
            }

            _autoSave = value;
            HasChanges = true;
        }
    }

    protected override MiscUserSettings CreateDefault()
    {
        MiscUserSettings settings = new();

        settings.SetDefault();
        
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();

        // Player names, ultra-wide mode and autosave default to on, and everything else to off.
        // All are field writes except VisualDeveloperWarnings, which goes through its setter and
        // raises HasChanges only if the current value is true.
        _showPlayerNames = true;
        _unlockChatWindow = false;
        _unlockHealthBarWindow = false;
        _disableHud = false;
        _disableHighlights = false;
        _hideMouse = false;
        _ultraWideMode = true;
        _autoSave = true;
        _hardwareCursor = false;
        _enableDeveloperConsole = false;
        VisualDeveloperWarnings = false;
        _recordingMode = false;
    }

    public override MiscUserSettings Clone()
    {
        // A field-by-field copy that bypasses the setters, so these values do not touch the copy's
        // HasChanges.
        return new MiscUserSettings
        {
            IsDefault = IsDefault,
            _hideMouse = HideMouse,
            _disableHud = DisableHud,
            _disableHighlights = DisableHighlights,
            _enableDeveloperConsole = EnableDeveloperConsole,
            _visualDeveloperWarnings = VisualDeveloperWarnings,
            _ultraWideMode = UltraWideMode,
            _showPlayerNames = ShowPlayerNames,
            _unlockChatWindow = UnlockChatWindow,
            _unlockHealthBarWindow = UnlockHealthBarWindow,
            _recordingMode = RecordingMode,
            _autoSave = AutoSave,
            _hardwareCursor = HardwareCursor
        };
    }

    public override void Load(MiscUserSettings settings)
    {
        base.Load(settings);

        // Setter order does not matter here because each property is independent; unchanged values
        // leave HasChanges alone.
        HideMouse = settings.HideMouse;
        DisableHud = settings.DisableHud;
        DisableHighlights = settings.DisableHighlights;
        EnableDeveloperConsole = settings.EnableDeveloperConsole;
        VisualDeveloperWarnings = settings.VisualDeveloperWarnings;
        UltraWideMode = settings.UltraWideMode;
        ShowPlayerNames = settings.ShowPlayerNames;
        UnlockChatWindow = settings.UnlockChatWindow;
        UnlockHealthBarWindow = settings.UnlockHealthBarWindow;
        RecordingMode = settings.RecordingMode;
        AutoSave = settings.AutoSave;
        HardwareCursor = settings.HardwareCursor;
    }

    public override void ApplySettings()
    {
        Globals.DisableMouseDrawing = HideMouse;
        Globals.HardwareCursor = HardwareCursor;
        Globals.DisableGui = DisableHud;
        // DisableHighlights is negated into OutlinesEnabled, while the neighbouring flags are
        // passed through as they are.
        DeferredRenderer.OutlinesEnabled = !DisableHighlights;
        // View-area calculation from the window size is forced on at every apply, whatever is
        // stored, and the player view area is then updated with that flag.
        Globals.CalculateViewAreaBasedOnWindowSize = true;
        Globals.UnlockChatWindow = UnlockChatWindow;
        Globals.UnlockHealthBarWindow = UnlockHealthBarWindow;
        GameSaveManager.AutoSaveEnabled = AutoSave;
        Globals.RecordingMode = RecordingMode;
        PlayerManager.UpdatePlayerViewArea(Globals.CalculateViewAreaBasedOnWindowSize);
        PlayerSystem.ShowNameplates = ShowPlayerNames;

        // With visual warnings on, both helpers get callbacks that prefix the message and show it
        // as red text at the camera centre through PickupTextManager. The camera is read when a
        // warning fires, not when the callback is installed.
        if (_visualDeveloperWarnings)
        {
            WarningHelper.SecretCallback = s =>
            {
                s = "WARNING: " + s;
                PickupTextManager.AddNewText(s, Globals.Game.Camera.CurrentPositionCenter, Color.Red, s, 1, 0);
            };

            ServerWarningHelper.SecretCallback = s =>
            {
                s = "SERVER WARNING: " + s;
                PickupTextManager.AddNewText(s, Globals.Game.Camera.CurrentPositionCenter, Color.Red, s, 1, 0);
            };
        }
        else
        {
            // Turning the option off clears both callbacks, so reapplying switches the on-screen
            // warnings off without leaving earlier handlers in place.
            WarningHelper.SecretCallback = null;
            ServerWarningHelper.SecretCallback = null;
        }
    }
}
