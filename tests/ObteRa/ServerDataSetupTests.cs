/*
 * Checks three things. ServerDataSetup.Setup must fill the server's static databases. The kill
 * objective handler must count only matching kills, up to the objective's amount. Every item id
 * named by shops, recipes, drop tables, quests and player classes must exist in ItemDataBase.
 */
using Tests.Shared;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Models.Quests.EventModels;
using Shared.Constants;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class ServerDataSetupTests
{
    [Fact]
    public void SetupFillsTheServerDatabasesAndKillsCountTowardTheirObjective()
    {
        // Setup runs first, because every check below reads the databases it fills.
        new ServerDataSetup().Setup();

        Assert.NotEmpty(ServerDropTablesDataBase.ServerDropTableDataMap);
        Assert.True(ChallengeDungeonDataBase.TryGetData("challenge_cavern:fallen:1", out _));
        Assert.True(ChallengeDungeonConfigDataBase.TryGetConfigData("cd_config:fallen_cavern:1", out _));
        Assert.True(ServerWeatherDataBase.TryGetWeatherData(WeatherIds.Rainy, out _));
        Assert.True(DirectionalOffsetsDataBase.TryGetDirectionalOffsetData("magus_normal_attack_projectile", out _));

        var wolf = Guid.NewGuid();
        var objective = new KillEntityQuestObjective(wolf, 2, "Wolf");
        var quest = new QuestInstanceModel { QuestId = "quest:test", ObjectivesState = new() };
        // Gets the handler pair for an objective type: update feeds the objective an event, and
        // check says whether it is met.
        var (update, check) = QuestEventObjectivesHandlersDataBase.GetHandler(typeof(KillEntityQuestObjective));

        // A kill of another base id does not count.
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = Guid.NewGuid() });
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        // One wolf out of two means the objective is not yet met.
        Assert.False(check(quest, "kill", objective));
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        // Three wolves were killed in all, yet the count stops at the objective's 2.
        Assert.Equal(2, quest.ObjectivesState["kill"]);
        Assert.True(check(quest, "kill", objective));
    }

    [Fact]
    public void EachItemThatTheShopsRecipesDropTablesQuestsAndClassesNameHasItsItem()
    {
        new ServerDataSetup().Setup();
        // Collects all drops of every server drop table: its loose drops and the drops of each of
        // its slots.
        var drops = ServerDropTablesDataBase.ServerDropTableDataMap.Values
            .SelectMany(table => table.DropTable._itemDrops.Concat(table.DropTable._dropTableSlots.Values.SelectMany(slot => slot.ItemDrops)));
        var named = ShopDataBase.ShopDataMap.Values.SelectMany(shop => shop.ItemIds)
            .Concat(ItemRecipeDataBase.ItemRecipeDataMap.Values.SelectMany(recipe => recipe.ItemsAmounts.Select(ingredient => ingredient.ItemId).Append(recipe.CraftedItemId)))
            .Concat(WorkRecipeDataBase.DataMap.Values.SelectMany(recipe => recipe.ItemIngredients.Select(ingredient => ingredient.ItemId)
                .Concat(recipe.Output.Type == WorkOrderType.Item ? [recipe.Output.CraftedId] : [])))
            .Concat(drops.Select(drop => drop.ItemId!).Where(id => id != "(empty)"))
            .Concat(QuestsDataBase.DataMap.Values.SelectMany(quest => (quest.FetchQuest?.FetchItems.Select(item => item.ItemId) ?? []).Concat(quest.Objectives
                .Select(objective => objective.objective switch { HandInItemObjective o => o.ItemId, OfferItemQuestObjective o => o.ItemId, PlayerCollectItemsObjective o => o.ItemId, _ => null })
                .OfType<string>())))
            .Concat(PlayerClassDataBase.DataMap.Values.SelectMany(playerClass => playerClass.StartingInventory.Select(item => item.ItemId).Concat(playerClass.StartingClothes)));

        // Distinct lists each unknown id once, so a failure names every missing item without
        // repeats.
        Assert.Empty(named.Where(id => !ItemDataBase.DataMap.ContainsKey(id)).Distinct());
    }
}
