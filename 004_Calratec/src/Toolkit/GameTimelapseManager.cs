using Calratec.UserSettings;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Toolkit;

/// <summary>
/// Timelapse capture: while the timelapse settings are on, saves the rendered world as a PNG in
/// the timelapse directory once per timelapse interval.
/// </summary>
public static class GameTimelapseManager
{
    private static DateTime _lastCapture = DateTime.MinValue;

    public static void Update()
    {
        TimelapseUserSettings settings = GameUserSettings.TimelapseUserSettings;
        if (!settings.TimelapseEnabled || string.IsNullOrEmpty(settings.TimelapseDirectory))
        {
            return;
        }

        DateTime now = DateTime.Now;
        if (now - _lastCapture < settings.TimelapseTime)
        {
            return;
        }
        _lastCapture = now;

        RenderTarget2D texture = Globals.Game.RenderedTexture;
        if (texture == null)
        {
            return;
        }

        Directory.CreateDirectory(settings.TimelapseDirectory);
        using FileStream stream = File.Create(Path.Combine(settings.TimelapseDirectory, $"timelapse-{now:yyyy-MM-dd-HH-mm-ss}.png"));
        texture.SaveAsPng(stream, texture.Width, texture.Height);
    }
}
