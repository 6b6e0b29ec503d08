/*
 * Hue, saturation and lightness values, each with its own drift amount.
 */
namespace Calratec.Graphics;

public struct HslDrift
{
    public float H;
    public float S;
    public float L;
    public float HDrift;
    public float SDrift;
    public float LDrift;
}
