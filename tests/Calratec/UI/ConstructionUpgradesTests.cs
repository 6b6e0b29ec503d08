using Calratec.CandideUI.Helpers;
using Calratec.GameModels;
using Shared.Data;
using Shared.Models.Construction;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
public class ConstructionUpgradesTests
{
    [Fact]
    public void AHighlightedDecorationOffersItsUpgradeOnceThePlayerHasItsRecipeAndAPlacedObjectOffersNone()
    {
        var bush = ConstructionDataBase.DataMap.Values.First(construction => construction.Type == ConstructionType.Decoration
            && construction.SpawnedId != null && ConstructionDataBase.GetUpgradesForDecoration(construction.SpawnedId).Count > 0);
        var upgrade = ConstructionDataBase.GetUpgradesForDecoration(bush.SpawnedId!)[0];
        var placedObject = ConstructionDataBase.DataMap.Values.First(construction => construction.Type == ConstructionType.Entity);
        try
        {
            var offered = new List<ConstructionModel>();
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, bush.Id);
            Assert.Empty(offered);
            GameState.ConstructionRecipes.Add(upgrade.Id);
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, bush.Id);
            Assert.Equal([upgrade], offered);

            offered.Clear();
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, placedObject.Id);
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, "construction:none");
            Assert.Empty(offered);
        }
        finally
        {
            GameState.ConstructionRecipes.Remove(upgrade.Id);
        }
    }
}
