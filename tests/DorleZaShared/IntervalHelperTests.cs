/*
 * Checks that two intervals overlap only when they share more than an endpoint, and that disjoint
 * intervals given in either order do not.
 */
using DorleZa.Shared.Helpers;

namespace Tests.DorleZaShared;

public class IntervalHelperTests
{
    [Fact]
    public void IntervalsOverlapOnlyWhenTheyShareMoreThanAnEnd()
    {
        Assert.True(IntervalHelper.IntervalOverlap(0f, 2f, 1f, 3f));
        Assert.False(IntervalHelper.IntervalOverlap(0f, 1f, 1f, 2f));
        Assert.False(IntervalHelper.IntervalOverlap(2f, 3f, 0f, 1f));
    }
}
