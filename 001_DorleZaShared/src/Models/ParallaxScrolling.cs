namespace DorleZa.Shared.Models;

/// <summary>
/// How a map overlay layer scrolls: copies StartIndex to EndIndex of the layer, copy i scaled by
/// Scale^i and scrolled by ScrollX^i and ScrollY^i around a pivot that PlayerFocus moves toward the
/// player, then shifted by the offsets and raised by Height.
/// </summary>
public class ParallaxScrolling
{
    /// <summary>
    /// The values of RenderingMode.
    /// </summary>
    public static class ParallaxMode
    {
        public const int Background = 0;
        public const int Free = 1;
        public const int Foreground = 2;
    }

    public int RenderingMode;
    public int StartIndex;
    public int EndIndex;
    public float Scale = 1f;
    public float ScrollX = 1f;
    public float ScrollY = 1f;
    public float PlayerFocus;
    public float OffsetX;
    public float OffsetY;
    public float Height;
}
