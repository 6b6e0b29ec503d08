/*
 * Keeps one shared instance of each settings category and orders their loading, saving and refocus
 * handling. InitializeUserSettings loads and applies the twelve categories in a fixed order.
 * Window settings load before display settings, whose ApplySettings reads the saved window
 * position. SaveAutoSettings writes seven of the categories; graphics, sound, controls, misc,
 * tutorial and the gameplay object are not written by it.
 */
using DorleZa.Shared.Helpers;
using System.Linq;
using DorleZa.Shared.JsonSerialization;
using Calratec.CalratecUI;
using System.Diagnostics;
using Calratec.Scene;
using Calratec.World;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Calratec.UserSettings;

public static class GameUserSettings
{
    public static readonly GameplaySettings GameplaySettings = new();

    /// <summary>
    /// Starts at 2 when a debugger is attached and 1 otherwise, and stays a public mutable field.
    /// </summary>
    public static int Profile = Debugger.IsAttached ? 2 : 1;

    public static readonly NetworkUserSettings NetworkAutoSettings = new();
    public static readonly TimelapseUserSettings TimelapseUserSettings = new();
    public static readonly MouseUiUserSettings MouseUiAutoSettings = new();
    public static readonly GameAutoUserSettings GameAutoUserSettings = new();

    public static readonly LocalizationUserSettings LocalizationUserSettings = new();
    public static readonly WindowUserSettings WindowAutoSettings = new();

    public static readonly DisplayUserSettings DisplayUserSettings = new();
    public static readonly GraphicsUserSettings GraphicsSettings = new();
    public static readonly SoundUserSettings SoundUserSettings = new();
    public static readonly ControlsUserSettings ControlsUserSettings = new();
    public static readonly MiscUserSettings MiscUserSettings = new();
    public static readonly TutorialUserSettings TutorialUserSettings = new();

    public static void InitializeUserSettings()
    {
        LocalizationUserSettings.LoadFromFileAndApply();
        WindowAutoSettings.LoadFromFileAndApply();
        DisplayUserSettings.LoadFromFileAndApply();
        GraphicsSettings.LoadFromFileAndApply();
        SoundUserSettings.LoadFromFileAndApply();
        ControlsUserSettings.LoadFromFileAndApply();
        MiscUserSettings.LoadFromFileAndApply();
        TutorialUserSettings.LoadFromFileAndApply();

        NetworkAutoSettings.LoadFromFileAndApply();
        MouseUiAutoSettings.LoadFromFileAndApply();
        GameAutoUserSettings.LoadFromFileAndApply();
        TimelapseUserSettings.LoadFromFileAndApply();
    }

    public static void SaveAutoSettings()
    {
        LocalizationUserSettings.SaveToFile(LocalizationUserSettings);
        DisplayUserSettings.SaveToFile(DisplayUserSettings);
        TimelapseUserSettings.SaveToFile(TimelapseUserSettings);
        WindowUserSettings.SaveToFile(WindowAutoSettings);
        NetworkUserSettings.SaveToFile(NetworkAutoSettings);
        MouseUiUserSettings.SaveToFile(MouseUiAutoSettings);
        GameAutoUserSettings.SaveToFile(GameAutoUserSettings);
    }

    /// <summary>
    /// Guards against re-entry: a call made while ApplySettings is running returns without doing
    /// anything.
    /// </summary>
    private static bool _updatingFullScreenSettings;
    public static void OnGameRegainedFocus()
    {
        if (!_updatingFullScreenSettings)
        {
            _updatingFullScreenSettings = true;

            // Only exclusive Fullscreen is reapplied on refocus; windowed and windowed fullscreen
            // keep their current state.
            if (DisplayUserSettings.DisplayMode == CandideDisplayMode.Fullscreen)
            {
                DisplayUserSettings.ApplySettings();
            }

            _updatingFullScreenSettings = false;
        }
    }

    /// <summary>
    /// With IncludeFields off, only public properties are serialized, not backing fields. Numbers
    /// must be unquoted, property names must match case exactly, and comments and trailing commas
    /// are accepted when reading.
    /// </summary>
    internal static readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        IncludeFields = false,
        NumberHandling = JsonNumberHandling.Strict,
        WriteIndented = true,
        AllowTrailingCommas = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.Never,
        PropertyNameCaseInsensitive = false,
        ReadCommentHandling = JsonCommentHandling.Skip,
        IgnoreReadOnlyFields = true
    };
}
