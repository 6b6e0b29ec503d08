using Calratec.Graphics;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.World;

public class ParticleRulesTests
{
    [Fact]
    public void TemperatureColourBlendsTheTwoNeighbouringTableEntries()
    {
        var expected = Vector3.Lerp(TemperatureCache.TemperatureColors[12], TemperatureCache.TemperatureColors[13], 0.5f);
        Assert.Equal(expected, TemperatureCache.GetColor(125f));
        Assert.Equal(TemperatureCache.TemperatureColors[0], TemperatureCache.GetColor(-50f));
        // A floating ember flickers up to 1550, past the table's end: its last entry.
        Assert.Equal(TemperatureCache.TemperatureColors[^1], TemperatureCache.GetColor(1550f));
    }

    [Fact]
    public void FadesFollowTheirTypeOverALife()
    {
        // Ten seconds of life, two-second fades.
        Assert.Equal(1f, Fade.GetTransparencyMultiplier(5f, 10f, Fade.FadeType.FadeOut, 2f));
        Assert.Equal(0.5f, Fade.GetTransparencyMultiplier(9f, 10f, Fade.FadeType.FadeOut, 2f));
        Assert.Equal(0.5f, Fade.GetTransparencyMultiplier(1f, 10f, Fade.FadeType.FadeInAndOut, 2f));
        Assert.Equal(0.25f, Fade.GetTransparencyMultiplier(7.5f, 10f, Fade.FadeType.FadeOverTime, 2f));
        Assert.Equal(0f, Fade.GetTransparencyMultiplier(12f, 10f, Fade.FadeType.FadeOut, 2f));
    }
}
