/*
 * Icon drawing modes: Normal (0) or WhiteOutline (1).
 */
namespace DorleZa.Shared.Graphics
{
    public enum IconMode
    {
        Normal,
        WhiteOutline
    }
}
