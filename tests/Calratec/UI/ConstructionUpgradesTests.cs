/*
 * Checks two construction upgrade UI helpers. The first test finds a decoration that has upgrades.
 * It shows that GetAvailableUpgradesForConstruction appends an upgrade only once its recipe is in
 * GameState.ConstructionRecipes, and appends nothing for an entity construction or an unknown id.
 * The second test sets up a cost control with 5 lumber in stock and checks that changing the cost
 * from 2 to 9 turns RequirementsMet from true to false. Each test undoes its change to shared
 * state in finally.
 */
using System.Runtime.CompilerServices;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.Graphics.Fonts;
using DorleZa.Shared;
using Microsoft.Xna.Framework.Graphics;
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
        // Takes the first decoration that spawns something with at least one upgrade.
        var bush = ConstructionDataBase.DataMap.Values.First(construction => construction.Type == ConstructionType.Decoration
            && construction.SpawnedId != null && ConstructionDataBase.GetUpgradesForDecoration(construction.SpawnedId).Count > 0);
        var upgrade = ConstructionDataBase.GetUpgradesForDecoration(bush.SpawnedId!)[0];
        var placedObject = ConstructionDataBase.DataMap.Values.First(construction => construction.Type == ConstructionType.Entity);
        try
        {
            var offered = new List<ConstructionModel>();
            // The helper appends to the list it is given. With the recipe not yet known, it adds
            // nothing.
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, bush.Id);
            Assert.Empty(offered);
            GameState.ConstructionRecipes.Add(upgrade.Id);
            // The list is still empty from the first call, so the lone upgrade is all it holds.
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, bush.Id);
            Assert.Equal([upgrade], offered);

            // Cleared because the helper appends rather than replacing.
            offered.Clear();
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, placedObject.Id);
            // An id with no construction adds nothing and does not throw.
            ConstructionsUpgradeHelper.GetAvailableUpgradesForConstruction(offered, "construction:none");
            Assert.Empty(offered);
        }
        finally
        {
            GameState.ConstructionRecipes.Remove(upgrade.Id);
        }
    }

    /// <summary>
    /// The upgrade window's cost, as a new selection gives it another upgrade's cost with the same
    /// stock (ConstructionDesktop's selection update).
    /// </summary>
    [Fact]
    public void AnUpgradesCostIsCheckedAgainAgainstTheSameStockWhenAnotherUpgradeIsChosen()
    {
        // The control is built with an uninitialized texture and the font manager in place, and
        // the texture is cleared again in finally.
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        FontManager.Initialize();
        try
        {
            var stock = new ConstructionMaterialsAggregate();
            stock.AddMaterialAmount("resource:lumber", 5);
            var cheap = new ConstructionMaterialsAggregate();
            cheap.AddMaterialAmount("resource:lumber", 2);
            var dear = new ConstructionMaterialsAggregate();
            dear.AddMaterialAmount("resource:lumber", 9);
            var cost = new ResourceRequirementsControl { ResourceRequirement = cheap, AvailableResources = stock };
            // 5 in stock covers a cost of 2.
            Assert.True(cost.RequirementsMet);

            // The cost is changed first and the same stock assigned after it. RequirementsMet has
            // to reflect the new cost at that point.
            cost.ResourceRequirement = dear;
            cost.AvailableResources = stock;

            // 5 in stock falls short of a cost of 9.
            Assert.False(cost.RequirementsMet);
        }
        finally
        {
            Content.DefaultTexture = null;
        }
    }
}
