/*
 * Checks that a half-run fade in, reversed into a fade out, keeps its strength of 0.4 and ends
 * Inactive at 0. A fresh fade in of one second then ends FullyActive at 1.
 */
using Calratec.Ambience;

namespace Tests.Calratec.World;

public class AmbienceFadeTests
{
    [Fact]
    public void AFadeReversedHalfwayKeepsItsStrengthAndEndsInactive()
    {
        var fade = new FadeHandler();
        fade.FadeIn(2f);
        fade.Update(0.8f);
        // 0.8 of a 2-second fade in gives 0.4.
        Assert.Equal(0.4f, fade.Strength, 3);

        fade.FadeOut(2f);
        Assert.Equal(0.4f, fade.Strength, 3);
        // Fading out 0.4 at the 2-second rate takes exactly 0.8 seconds.
        fade.Update(0.8f);
        Assert.Equal(FadeHandler.FadeState.Inactive, fade.State);
        Assert.Equal(0f, fade.Strength);

        fade.FadeIn(1f);
        fade.Update(1f);
        Assert.Equal(FadeHandler.FadeState.FullyActive, fade.State);
        Assert.Equal(1f, fade.Strength);
    }
}
