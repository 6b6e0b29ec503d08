/*
 * Shared timing data: time lived, maximum life length, time scale and an Fdt value.
 */
namespace Calratec.Graphics;

public struct General
{
    public float TimeLived;
    public float MaxLifeLength;
    public float TimeScale;
    public float Fdt;
}
