/*
 * Samples the random tier roll 2000 times at difficulty 0 and at difficulty 8. The checks are on
 * the whole distribution, so the sample must be large enough for rare tiers to show up.
 */
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;

namespace Tests.ObteRa;

public class WildCitizenTierTests
{
    [Fact]
    public void HarderPlacesGiveBetterWildCitizens()
    {
        var easy = Enumerable.Range(0, 2000).Select(_ => ServerWildCitizenEntityController.GetTierFromDifficulty(0)).ToList();
        var hard = Enumerable.Range(0, 2000).Select(_ => ServerWildCitizenEntityController.GetTierFromDifficulty(8)).ToList();

        Assert.All(easy, tier => Assert.True(tier <= CitizenTier.Good));
        Assert.Contains(CitizenTier.Bad, easy);
        Assert.DoesNotContain(CitizenTier.Bad, hard);
        Assert.Contains(hard, tier => tier >= CitizenTier.LegendaryBlacksmith);
        Assert.True(hard.Count(tier => tier == CitizenTier.Good) > easy.Count(tier => tier == CitizenTier.Good));
    }
}
