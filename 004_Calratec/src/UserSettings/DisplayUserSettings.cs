/*
 * Holds the window and scaling choices stored in display.json and turns them into graphics-device,
 * camera, interface and cursor scales. Load first rebuilds the shared list of offered resolutions
 * from the monitor size. It then copies the stored values through the setters, which validate them
 * and flag changes. ApplySettings chooses windowed or fullscreen back-buffer values and applies
 * them, with one reset-to-defaults retry on failure. It then derives camera, UI, cursor and font
 * scales from the display data for the active resolution, and it reads the saved window position
 * from GameUserSettings.WindowAutoSettings, so that category must be loaded first.
 */
using Calratec.CalratecUI;
using Calratec.CalratecUI.Helpers;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.JsonSerialization;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer;
using Calratec.Scene;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Calratec.CandideUI;
using Calratec.CandideUI.Helpers;
using Shared.Steam;

namespace Calratec.UserSettings;

public class DisplayUserSettings : UserSettingsCategory<DisplayUserSettings>
{
    /// <summary>
    /// Static, so every instance shares one list; Load clears and refills it each time it runs.
    /// </summary>
    public static readonly List<ScreenResolution> AvailableResolutions = [];

    private CandideDisplayMode _displayMode;
    private int? _uiScale;
    private int? _cursorScale;
    private Point _gameResolution;
    private float? _cameraScale;
    /// <summary>
    /// Set after the first failed ApplyChanges and cleared after a successful apply, so the
    /// reset-and-retry path runs once before a repeated failure is rethrown.
    /// </summary>
    private bool _fullscreenErrorCaught;

    protected override string GetSettingsFilePath()
    {
        return "display.json";
    }

    [JsonConverter(typeof(PointJsonConverter))]
    public Point GameResolution
    {
        get => _gameResolution;
        set
        {
            // Equal values return before HasChanges is raised; each setter in this class follows
            // the same pattern, so the flag marks only real changes.
            if (value == _gameResolution)
            {
                return;
            }

            // A zero or negative width or height is refused with a warning, and the previous
            // resolution is kept.
            if (value.X <= 0 || value.Y <= 0)
            {
                WarningHelper.Warning("Tried to set negative resolution. Aborting");

                return;
            }

            _gameResolution = value;
            HasChanges = true;
        }
    }

    public CandideDisplayMode DisplayMode
    {
        get => _displayMode;
        set
        {
            if (_displayMode == value)
            {
                return;
            }

            _displayMode = value;
            HasChanges = true;
        }
    }

    public int? UiScale
    {
        get => _uiScale;
        set
        {
            if (_uiScale == value)
            {
                return;
            }

            _uiScale = value;
            HasChanges = true;
        }
    }

    public int? CursorScale
    {
        get => _cursorScale;
        set
        {
            if (_cursorScale == value)
            {
                return;
            }

            _cursorScale = value;
            HasChanges = true;
        }
    }

    public float? CameraScale
    {
        get => _cameraScale;
        set
        {
            if (_cameraScale == value)
            {
                return;
            }

            _cameraScale = value;
            HasChanges = true;
        }
    }

    public override void ApplySettings()
    {
        // In creator mode nothing is applied, including the global scales below.
        if (Globals.CreatorMode)
        {
            return;
        }

        CandideUiSystem.Desktop?.OnResolutionChanging();

        GraphicsDeviceManager graphicsDeviceManager = Globals.Game.Game.GraphicsDeviceManager;

        if (DisplayMode == CandideDisplayMode.Windowed)
        {
            Point position;

            if (GameUserSettings.WindowAutoSettings.WindowPosition != null)
            {
                position = GameUserSettings.WindowAutoSettings.WindowPosition.Value;
            }
            else
            {
                int screenWidth = Globals.Game.GraphicsDevice.DisplayMode.Width;
                int screenHeight = Globals.Game.GraphicsDevice.DisplayMode.Height;

                // With no saved position the window is centred. A resolution that fills or exceeds
                // the screen on either axis is first reset to the default 1280x720 through the
                // setter, which also raises HasChanges.
                if (screenWidth <= GameResolution.X || screenHeight <= GameResolution.Y)
                {
                    WarningHelper.Warning("Screen size is less than screen resolution. Resetting to default");

                    GameResolution = CreateDefault().GameResolution;
                }

                // For example, a 1920x1080 screen and a 1280x720 window give a top-left corner at
                // 320,180.
                float left = (screenWidth - GameResolution.X) / 2f;
                float top = (screenHeight - GameResolution.Y) / 2f;

                position = new Point((int)left, (int)top);
            }

            graphicsDeviceManager.HardwareModeSwitch = false;
            // The back buffer is kept between 32 pixels and the current display size on each axis,
            // even when a saved position skipped the size check above.
            graphicsDeviceManager.PreferredBackBufferWidth = Math.Clamp(GameResolution.X, 32, Globals.Game.GraphicsDevice.DisplayMode.Width);
            graphicsDeviceManager.PreferredBackBufferHeight = Math.Clamp(GameResolution.Y, 32, Globals.Game.GraphicsDevice.DisplayMode.Height);
            graphicsDeviceManager.IsFullScreen = false;
            Globals.Game.Window.Position = position;
        }
        else
        {
            //Fullscreen
            graphicsDeviceManager.PreferredBackBufferWidth = Globals.Game.GraphicsDevice.DisplayMode.Width;
            graphicsDeviceManager.PreferredBackBufferHeight = Globals.Game.GraphicsDevice.DisplayMode.Height;
            graphicsDeviceManager.IsFullScreen = true;
            // Both fullscreen modes use the monitor's size; only exclusive Fullscreen asks for a
            // hardware mode switch, and windowed fullscreen leaves it off.
            graphicsDeviceManager.HardwareModeSwitch = DisplayMode == CandideDisplayMode.Fullscreen;
        }

        try
        {
            //Enabling hardware mode switch when the mode doesnt exist crashes the game
            //This is a hard crash and can't be caught just with a simple try / catch
            //Instead we use the fullscreen error as a hack. Its a horrible horrible idea and I'm ashamed of myself.
            graphicsDeviceManager.ApplyChanges();
        }
        catch (Exception)
        {
            // A failure during the retry arrives here with the flag already set and is rethrown
            // instead of recursing again.
            if (_fullscreenErrorCaught)
            {
                throw;
            }

            _fullscreenErrorCaught = true;

            //Disable hardware mode switch and try again
            SetDefault();
            // SetDefault has switched DisplayMode to WindowedFullscreen, so this call sets
            // HardwareModeSwitch to false before trying again.
            ApplySettings();

            return;
        }

        DisplayData displayData = GetDisplayData();

        Globals.Widescreen = displayData.IsWidescreen;
        _fullscreenErrorCaught = false;

        // An explicit camera scale below the display's minimum is raised to it in the stored
        // field; with none set, the recommended value is used without being stored.
        if (CameraScale != null)
        {
            if (CameraScale.Value < displayData.CameraScaleMinimum)
            {
                _cameraScale = displayData.CameraScaleMinimum;
            }

            Globals.CameraScale = CameraScale.Value;
            Globals.ZoomScale = Globals.CameraScale;
        }
        else
        {
            Globals.CameraScale = displayData.CameraScaleRecommended;
            Globals.ZoomScale = Globals.CameraScale;
        }

        // The UI scale counts half steps: InterfaceScale is the half rounded up, and
        // InterfaceOutputScale shrinks it back for odd values. For example, scale 3 gives
        // InterfaceScale 2 and an output of 3 / 2 / 2 = 0.75, an effective 1.5; scale 4 gives 2
        // and 1.0.
        int scale;

        if (_uiScale != null)
        {
            // An explicit scale above the display's maximum is lowered to it; with none set, the
            // maximum is used in Steam Big Picture mode and the recommended value otherwise.
            if (_uiScale.Value > displayData.UiScaleMax)
            {
                _uiScale = displayData.UiScaleMax;
            }

            scale = _uiScale.Value;
        }
        else
        {
            scale = SteamManager.Initialized && SteamUtils.IsSteamInBigPictureMode() ? displayData.UiScaleMax : displayData.UiScaleRecommended;
        }

        Globals.InterfaceScale = (int)MathF.Ceiling(scale / 2f);

        if (scale % 2 != 0)
        {
            Globals.InterfaceOutputScale = scale / 2f / Globals.InterfaceScale;
        }
        else
        {
            Globals.InterfaceOutputScale = 1f;
        }

        // Cursor scale also counts half steps: a stored 3 gives MouseScale 1.5, and values below 1
        // are first raised to 1, giving 0.5. Without a stored value the cursor follows
        // InterfaceScale.
        if (CursorScale != null)
        {
            if (CursorScale.Value < 1)
            {
                _cursorScale = 1;
            }

            Globals.MouseScale = CursorScale.Value / 2f;
        }
        else
        {
            Globals.MouseScale = Globals.InterfaceScale;
        }

        // True only when the applied camera scale is below the recommended one for this display.
        Globals.ZoomedOut = Globals.CameraScale < displayData.CameraScaleRecommended;

        FontManager.FontScale = Globals.InterfaceScale;

        GameSceneManager.GameSceneGame.CurrentScene.OnDisplaySettingsChanged();

        if (DisplayMode == CandideDisplayMode.Windowed)
        {
            CandideUiSystem.Desktop?.OnResolutionChanged();
        }
        else
        {
            CandideUiSystem.Desktop?.OnResolutionChanged();
        }
    }

    private DisplayData GetDisplayData()
    {
        // Windowed mode measures the chosen GameResolution; both fullscreen modes measure the
        // device's current display mode.
        return DisplayHelper.GetDisplayDataForResolution(DisplayMode == CandideDisplayMode.Windowed ? GameResolution.X : Globals.GraphicsDevice.DisplayMode.Width,
            DisplayMode == CandideDisplayMode.Windowed ? GameResolution.Y : Globals.GraphicsDevice.DisplayMode.Height);
    }

    protected override DisplayUserSettings CreateDefault()
    {
        // SetDefault writes the backing fields directly, so none of this class's setters run on
        // the new default object.
        DisplayUserSettings settings = new();

        settings.SetDefault();
        
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();

        // The defaults are 1280x720 and windowed fullscreen, with null scales that ApplySettings
        // resolves from the display data or the interface scale.
        _gameResolution = new Point(1280, 720);
        _uiScale = null;
        _cameraScale = null;
        _cursorScale = null;
        _displayMode = CandideDisplayMode.WindowedFullscreen;
    }

    public override DisplayUserSettings Clone()
    {
        // Fields are set directly, so the copy skips the setters' validation and HasChanges; the
        // retry flag is not copied.
        return new DisplayUserSettings
        {
            IsDefault = IsDefault,
            _displayMode = DisplayMode,
            _uiScale = UiScale,
            _cameraScale = CameraScale,
            _cursorScale = CursorScale,
            _gameResolution = GameResolution
        };
    }

    public override void Load(DisplayUserSettings settings)
    {
        // The offered list starts at 960x540 and grows by 160x90 while both axes stay below the
        // monitor, then ends with the monitor size itself. For example, a 1920x1080 monitor gives
        // 960x540, 1120x630, 1280x720, 1440x810, 1600x900, 1760x990 and 1920x1080. A monitor that
        // is not both wider than 960 and taller than 540 gets only 960x540.
        AvailableResolutions.Clear();

        int maxWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
        int maxHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        int startWidth = 960;
        int startHeight = 540;

        AvailableResolutions.Add(new ScreenResolution
        {
            Resolution = new Point(startWidth, startHeight)
        });

        int deltaX = 160;
        int deltaY = 90;
        int width = startWidth;
        int height = startHeight;

        while (height + deltaY < maxHeight && width + deltaX < maxWidth)
        {
            height += deltaY;
            width += deltaX;
            AvailableResolutions.Add(new ScreenResolution
            {
                Resolution = new Point(width, height)
            });
        }

        if (maxHeight > startHeight && maxWidth > startWidth)
        {
            AvailableResolutions.Add(new ScreenResolution
            {
                Resolution = new Point(maxWidth, maxHeight)
            });
        }

        base.Load(settings);

        // Values go through the setters, so unchanged ones leave HasChanges alone, and an invalid
        // resolution is rejected so the current one is kept.
        DisplayMode = settings.DisplayMode;
        UiScale = settings.UiScale;
        CursorScale = settings.CursorScale;
        GameResolution = settings.GameResolution;
        CameraScale = settings.CameraScale;
    }

    /// <summary>
    /// These helpers answer for the current DisplayMode and GameResolution, not for the values last
    /// applied.
    /// </summary>
    public int GetMaxUiScale()
    {
        return GetDisplayData().UiScaleMax;
    }

    public int GetMinCameraScale()
    {
        return GetDisplayData().CameraScaleMinimum;
    }

    public int GetDefaultCameraScale()
    {
        return GetDisplayData().CameraScaleRecommended;
    }

}
