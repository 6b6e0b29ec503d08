/*
 * Checks the sun colour, the moon colour and the lamp light curve at times 12 and 0. At 12 the sun
 * is full white, the moon is dark and the lamp curve is 0. At 0 the sun is dark, the moon gives
 * some light and the curve is 1. A time between the two gives a curve strictly inside 0 to 1.
 */
using Calratec.Ambience.BiomeAmbienceHandlers;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.World;

public class DayNightTests
{
    [Fact]
    public void TheSunShinesByDayAndTheMoonAndLampsByNight()
    {
        Assert.Equal(Vector3.One, StandardBiomeAmbienceHandler.GetSunColorAndDirection(12f).Color);
        Assert.Equal(Vector3.Zero, StandardBiomeAmbienceHandler.GetMoonColorAndDirection(12f).Color);
        Assert.Equal(0f, StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(12f));

        // The expected values at 0 are the mirror of those at 12, so the curve covers its whole
        // 0-to-1 range across the two times.
        Assert.Equal(Vector3.Zero, StandardBiomeAmbienceHandler.GetSunColorAndDirection(0f).Color);
        Assert.NotEqual(Vector3.Zero, StandardBiomeAmbienceHandler.GetMoonColorAndDirection(0f).Color);
        Assert.Equal(1f, StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(0f));

        // Dawn: the lamps dim out as the sun comes up.
        Assert.InRange(StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(4.5f), 0.01f, 0.99f);
    }
}
