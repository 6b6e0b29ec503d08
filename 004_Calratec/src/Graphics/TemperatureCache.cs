using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public static partial class TemperatureCache
{
    /// <summary>
    /// Readonly fixes only the reference; elements stay writable and shared.
    /// </summary>
    public static readonly Vector3[] TemperatureColors;
}
