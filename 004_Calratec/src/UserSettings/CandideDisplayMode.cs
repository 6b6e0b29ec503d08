namespace Calratec.UserSettings;

public enum CandideDisplayMode
{
    Windowed,
    WindowedFullscreen,
    Fullscreen,

    // The names some callers give the same modes.
    Window = Windowed,
    BorderlessFullscreen = WindowedFullscreen,
    OSExclusiveFullscreen = Fullscreen
}
