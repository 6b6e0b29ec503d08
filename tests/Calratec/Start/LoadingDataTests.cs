using ObteRa.Database;
using ObteRa.Models;
using Tests.Shared;

namespace Tests.Calratec.Start;

[Collection(SharedDataCollection.Name)]
public class LoadingDataTests
{
    [Fact]
    public void TheLoadingScreensSharedDataGoesInEachPlaceOfInterestOnceAndEveryClusterMemberStandsInItsGroup()
    {
        // What the loading screen's engine loads first (CandideEngine.LoadContent), as the
        // collection's fixture loads it.
        Assert.NotEmpty(CropDataBase.CropDataMap);
        // The forest holds a small and a tiny treetop ruin, each its own place.
        Assert.True(PoiDataBase.TryGetPoiData("forest:small:treetop_ruin", out var small));
        Assert.True(PoiDataBase.TryGetPoiData("forest:tiny:treetop_ruin", out var tiny));
        Assert.Equal("maps/poi/forest/s_treetop_ruin", small.Map);
        Assert.Equal(PoiSize.Tiny, tiny.Size);

        var clusters = PoiDataBase.Data.Values.Where(poi => poi.PoiType == PoiType.ScatteredPois).ToList();
        Assert.NotEmpty(clusters);
        foreach (var cluster in clusters)
        {
            string group = cluster.Id[..(cluster.Id.IndexOf(':') + 1)];
            foreach (var member in cluster.TypeDataIds!)
                Assert.True(PoiDataBase.TryGetPoiData(group + member, out _), $"{cluster.Id} names {member}");
        }
    }
}
