/*
 * Tests how the extra pick-up amount grows while the pick-up button is held, fed by Update with
 * frame times in seconds.
 */
using Calratec.Toolkit;

namespace Tests.Calratec.Game;

public class ItemPickupStackingTests
{
    [Fact]
    public void HoldingToPickUpTakesOneAtOnceThenNothingForHalfASecondThenEverMore()
    {
        var stacking = new UiItemPickupStacking();
        stacking.Restart();
        Assert.Equal(1, stacking.GetExtraAmount());

        stacking.Update(0.4f);
        stacking.Update(0.2f);
        // At 0.6 seconds held, nothing extra is given yet.
        Assert.Equal(0, stacking.GetExtraAmount());

        stacking.Update(0.1f);
        // At 0.7 seconds, one extra is given again.
        Assert.Equal(1, stacking.GetExtraAmount());

        // Past four and a half seconds each frame adds eight.
        stacking.Update(5f);
        stacking.Update(1 / 60f);
        Assert.Equal(1 + 8, stacking.GetExtraAmount());
    }
}
