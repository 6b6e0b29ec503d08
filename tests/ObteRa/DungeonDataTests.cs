/*
 * Loads the challenge-dungeon and enemy-config tables from their setup methods. It checks that ids
 * resolve to their entries, that unknown or null ids fall back instead of throwing, and that
 * adding a duplicate id keeps the first entry.
 */
using Tests.Shared;
using ObteRa.Data;
using ObteRa.Data.Dungeons;
using ObteRa.Database.Dungeons;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class DungeonDataTests
{
    [Fact]
    public void ChallengeDungeonTablesResolveThroughTheirDatabases()
    {
        // The tables are static, so the data added here is seen by every later test in the
        // process.
        ChallengeDungeonDataBase.AddData(ServerDataSetup_ChallengeDungeons.SetupChallengeDungeons());
        EnemiesBaseConfigDataBase.AddData(ServerDataSetup_EnemiesBaseConfigs.SetupEnemiesBaseConfigs());

        var data = ChallengeDungeonDataBase.GetDataOrDefault("challenge_cavern:fallen:1");
        Assert.Equal(DungeonType.Cavern, data.DungeonType);
        Assert.Equal("cd_config:fallen_cavern:1", data.ChallengeDungeonConfig);

        Assert.True(EnemiesBaseConfigDataBase.TryGetConfigData("enemies:fallen:ghost_town", out var enemies));
        Assert.NotNull(enemies.EliteEntityBaseId);
        // An enemies config may leave a kind unset: here the elite id is set and the melee id is
        // null.
        Assert.Null(enemies.MeleeEntityBaseId);

        // An unknown id returns the fallback entry rather than null.
        Assert.Equal("challenge_dungeon:error", ChallengeDungeonDataBase.GetDataOrDefault("no such dungeon").Id);
        Assert.False(ChallengeDungeonDataBase.TryGetData(null, out _));
    }

    [Fact]
    public void ALaterEntryWithTheSameIdDoesNotReplaceTheFirst()
    {
        PropsBaseConfigDataBase.AddData([new PropsBaseConfig { Id = "props:test:dup", TorchBaseId = Guid.Empty }]);
        PropsBaseConfigDataBase.AddData([new PropsBaseConfig { Id = "props:test:dup", TorchBaseId = Guid.NewGuid() }]);

        // The first value added under the id survives the second AddData.
        Assert.Equal(Guid.Empty, PropsBaseConfigDataBase.GetConfigDataOrDefault("props:test:dup").TorchBaseId);
    }
}
