namespace Calratec.UserSettings;

public enum CandideDisplayMode
{
    Windowed,
    WindowedFullscreen,
    Fullscreen
}
