/*
 * Reads the shared databases, which the collection fixture loads once, and checks entries and the
 * links between them: items, crafting stations, buildings, quests, offerings, crops, auras,
 * spells, constructions and recipes. Most tests only read the data. The clearing test empties the
 * databases and reloads them in its finally block, so the tests after it still find the data.
 */
using ObteRa.Database;
using Shared;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Models.Gods;
using Shared.Models.Quests;

namespace Tests.Shared;

[Collection(SharedDataCollection.Name)]
public class SharedDataSetupTests(SharedDataFixture _)
{
    [Fact]
    public void SetupRegistersTheGameData()
    {
        // If Tradable is null, reading Price throws instead of failing the assert.
        Assert.Equal(100UL, ItemDataBase.GetItemDataOrMissing("money:1").Tradable!.Price);
        Assert.Equal("cauldron", CraftingStationDataBase.GetCraftingStationOrMissing("cauldron").Id);

        var blacksmith = BuildingDataBase.GetBuildingOrMissing("building:blacksmith:0");
        // The blacksmith has exactly one citizen slot, and it is for the blacksmith job.
        Assert.Equal("job:blacksmith", Assert.Single(blacksmith.CitizenSlots).JobId);
        Assert.True(BuildingDataBase.GetBuildingOrMissing("building:town_core:0").CanStartTown);

        // The tutorial chain starts with the flint quest; its objective counts what the quest
        // instance recorded under the objective's id.
        var flint = QuestsDataBase.GetQuestOrMissing("sharpen_flint");
        Assert.Contains(flint, QuestsDataBase.GetAllQuestsOfType(QuestType.Personal));
        var (objectiveId, objective) = Assert.Single(flint.Objectives);
        // Storing 4 under the objective's id in a new instance makes GetAmount report 4, against a
        // target of 6.
        var instance = QuestInstanceModel.FromQuestData(flint);
        instance.ObjectivesState[objectiveId] = 4;
        Assert.Equal(4, objective.GetAmount(instance, objectiveId));
        Assert.Equal(6, objective.TargetAmount);

        // An offering of items asks for an item of the data by its id (the bones' asked for "bone").
        Assert.All(OfferingDataBase.OfferingDataMap.Values.Where(offering => offering.RequirementType == OfferingRequirementType.Items),
            offering => Assert.NotNull(ItemDataBase.GetItemDataOrNull(offering.RequirementId)));
    }

    [Fact]
    public void AGrapeLeftUnwateredGrowsInTwiceItsWateredTime()
    {
        // As wheat and the mushrooms do: the grape's was 200 times, more than five days of play.
        var grape = CropDataBase.GetCropOrNull("crop:grape")!;
        // The dry growth time must be exactly twice the wet one.
        Assert.Equal(grape.WetGrowthTime * 2, grape.DryGrowthTime);
    }

    [Fact]
    public void EachSatyrBossMarkerShowsTheMarkerItIsNamedFor()
    {
        // The skull aura is checked by its display id and the circle aura by its instance type id.
        Assert.Equal("aura_display_satyr_boss_targeted_skull", AuraDataBase.GetAuraOrMissing("aura:boss:satyr_boss:targeted_skull").AuraDisplayId);
        Assert.Equal("satyr_boss_targeted_circle", AuraDataBase.GetAuraOrMissing("aura:boss:satyr_boss:targeted_circle").InstanceTypeId);
        // The boss's own names for them show the same.
        Assert.Equal("aura_display_satyr_boss_targeted_skull", AuraDataBase.GetAuraOrMissing(AuraIds.SatyrBossTargetedSkull).AuraDisplayId);
        // The AuraIds constants must resolve to auras with the same display ids.
        Assert.Equal("aura_display_satyr_boss_targeted_circle", AuraDataBase.GetAuraOrMissing(AuraIds.SatyrBossTargetedCircle).AuraDisplayId);
    }

    [Fact]
    public void ClearingTheSharedDataEmptiesTheCitizenRequestsForTheReload()
    {
        // Data must be present before the clear, so the Empty assert below proves that the clear
        // removed it.
        Assert.NotEmpty(CitizenRequestDataBase.DataMap);
        SharedDataSetup.ClearSharedDataBases();
        try
        {
            Assert.Empty(CitizenRequestDataBase.DataMap);
        }
        finally
        {
            // Reloaded as the debug window's "All Shared" does.
            SharedDataSetup.Setup();
            // After the shared data is reloaded, the server's quest handlers are set up again on
            // top of it.
            global::ObteRa.Data.ServerDataSetups.ServerDataSetup.SetupQuestHandlers();
        }
    }

    [Fact]
    public void TheSwordBleedFavoursSpellPutsABleedOnWhatItHits()
    {
        // IsType fails unless the spell's args are the instant single-target kind. The aura they
        // apply must have the bleed status type.
        var args = Assert.IsType<InstantSingleTargetSpellArgs>(SpellDataBase.GetSpellOrMissing("favour:sword_bleed").SpellTypeArgs);
        Assert.Equal(AuraStatusTypeIds.Bleed, AuraDataBase.GetAuraOrMissing(args.ApplyAura!.AuraId).AuraStatusTypeId);
    }

    [Fact]
    public void EachBuildingTypeHasAConstructionOfItsFirstLevel()
    {
        // Every building type must be reached by some level-0 building construction. Comparing the
        // two sets of type ids shows that none is missing or extra.
        var built = ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Building && construction.UpgradeLevel == 0)
            .Select(construction => BuildingDataBase.GetBuildingOrMissing(construction.SpawnedId).BuildingTypeId);
        Assert.Equal(BuildingDataBase.BuildingDataMap.Values.Select(building => building.BuildingTypeId).ToHashSet(), built.ToHashSet());
    }

    [Fact]
    public void EachRecipeThatTheStartingQuestsRewardIsMadeOfItems()
    {
        // A quest with a null recipe list adds nothing.
        var recipes = QuestsDataBase.GetAllQuestsOfType(QuestType.Personal).SelectMany(quest => quest.RewardPlayerCraftingRecipeIds ?? []).ToList();
        Assert.Contains("placeable:workbench", recipes);
        // Every ingredient of each reward recipe must name an item in the data.
        Assert.All(recipes, id => Assert.All(ItemRecipeDataBase.ItemRecipeDataMap[id].ItemsAmounts, ingredient => Assert.True(ItemDataBase.DataMap.ContainsKey(ingredient.ItemId))));
        // What a reward's item places is a construction of the data (the campfire's and the barricade's were none).
        Assert.All(recipes, id => Assert.True(ItemDataBase.GetItemDataOrMissing(ItemRecipeDataBase.ItemRecipeDataMap[id].CraftedItemId).Usable?.SpellTypeArgs is not PlaceConstructionSpellArgs args
            || ConstructionDataBase.GetConstructionOrNull(args.ConstructionId) != null));
    }

    [Fact]
    public void EachRecipeThatMinervasQuestsRewardMakesItsItem()
    {
        // Minerva's three tier quests give eight recipes in all.
        var recipes = new[] { "minerva:tier:1", "minerva:tier:2", "minerva:tier:3" }.SelectMany(id => QuestsDataBase.GetQuestOrMissing(id).RewardPlayerCraftingRecipeIds).ToList();
        Assert.Equal(8, recipes.Count);
        // Each stood nowhere, so the reward and the crafting list read "Missing item".
        Assert.All(recipes, id => Assert.Equal(id, ItemRecipeDataBase.GetItemRecipeOrMissing(id).CraftedItemId));
        // Every ingredient must name an item that exists in the data.
        Assert.All(recipes.SelectMany(id => ItemRecipeDataBase.GetItemRecipeOrMissing(id).ItemsAmounts), ingredient => Assert.NotNull(ItemDataBase.GetItemDataOrNull(ingredient.ItemId)));
    }
}
