using Tests.Shared;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Models.Quests.EventModels;
using Shared.Constants;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class ServerDataSetupTests
{
    [Fact]
    public void SetupFillsTheServerDatabasesAndKillsCountTowardTheirObjective()
    {
        new ServerDataSetup().Setup();

        Assert.NotEmpty(ServerDropTablesDataBase.ServerDropTableDataMap);
        Assert.True(ChallengeDungeonDataBase.TryGetData("challenge_cavern:fallen:1", out _));
        Assert.True(ChallengeDungeonConfigDataBase.TryGetConfigData("cd_config:fallen_cavern:1", out _));
        Assert.True(ServerWeatherDataBase.TryGetWeatherData(WeatherIds.Rainy, out _));
        Assert.True(DirectionalOffsetsDataBase.TryGetDirectionalOffsetData("magus_normal_attack_projectile", out _));

        var wolf = Guid.NewGuid();
        var objective = new KillEntityQuestObjective(wolf, 2, "Wolf");
        var quest = new QuestInstanceModel { QuestId = "quest:test", ObjectivesState = new() };
        var (update, check) = QuestEventObjectivesHandlersDataBase.GetHandler(typeof(KillEntityQuestObjective));

        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = Guid.NewGuid() });
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        Assert.False(check(quest, "kill", objective));
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        update(quest, "kill", objective, new OnEntityKilledEvent { EntityBaseId = wolf });
        Assert.Equal(2, quest.ObjectivesState["kill"]);
        Assert.True(check(quest, "kill", objective));
    }
}
