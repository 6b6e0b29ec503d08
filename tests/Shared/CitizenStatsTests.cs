/*
 * Checks CitizenStats: base stats with flat modifiers, aura contributions keyed by aura id, and
 * the job progress tick derived from efficiency. The static constructor adds the two stats used
 * here to the shared stat database, skipping any already defined. This way the tests don't depend
 * on those stats being in the game data.
 */
using Shared.Data;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Tests.Shared;

[Collection(SharedDataCollection.Name)]
public class CitizenStatsTests
{
    static CitizenStatsTests()
    {
        foreach (var id in new[] { "test:strength", "Citizen_Efficiency" })
        {
            if (!EntityStatsDataBase.DataMap.ContainsKey(id))
                EntityStatsDataBase.AddStatDefinition(new StatDescription { Id = id, DefaultValue = 0, IsPercentage = false, MaxValue = 1000 });
        }
    }

    [Fact]
    public void CitizenAuraAddsItsStatsThroughTheStatFormula()
    {
        var stats = new CitizenStats();
        // A base of 10 with a -2 modifier gives 8.
        stats.SetBaseStats(new Dictionary<string, float> { ["test:strength"] = 10 }, [("test:strength", -2)]);
        Assert.Equal(8, stats.Get("test:strength"));

        var aura = new CitizenAuraModel
        {
            DataId = "citizen_aura:test",
            Type = CitizenAuraType.Gift,
            Stats = { ["test:strength"] = new StatModificationData { Additive = 5, BaseMultiplier = 0.5f } }
        };
        var auraId = Guid.NewGuid();
        stats.AddAuraStats(auraId, aura);
        // (8 + (5 + 8 * 0.5)) = 17
        Assert.Equal(17, stats.Get("test:strength"));

        // The same aura id again replaces its contribution instead of adding to it.
        stats.AddAuraStats(auraId, aura);
        Assert.Equal(17, stats.Get("test:strength"));

        // ResetModifiers removes the aura's part but keeps the base modifier, which brings the
        // value back to 8.
        stats.ResetModifiers();
        Assert.Equal(8, stats.Get("test:strength"));
    }

    [Theory]
    [InlineData(5, 0.5f)]
    [InlineData(40, 3f)]
    public void JobProgressTickIsLinearBelowTenThenOnePerDoubling(float efficiency, float tick)
    {
        var stats = new CitizenStats();
        stats.SetBaseStats(new Dictionary<string, float> { ["Citizen_Efficiency"] = efficiency }, []);
        // Compared to three decimal places.
        Assert.Equal(tick, stats.GetJobProgressTick(), 3);
    }
}
