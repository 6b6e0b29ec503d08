/*
 * Runs raids against a town from start to finish, using a TestServer and one logged-in TestClient.
 * Setup that changes server state runs inside TestServer.OnServer. The client sends the player's
 * messages and the cheat messages, then waits for the new-raid, update-raid and remove-raid
 * broadcasts that mark each stage: approaching, arrived, then beaten or failed. Raiders are found
 * in ServerGameState.Entities either by their base id's weight in the raid data or by the raid_id
 * parameter they carry. Their summed weights are checked against the raid's required progress.
 * Every raid targets a town built by TownTests.Town.
 */
using ObteRa;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Models.SpawnSystem;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Raids;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models.DropTables;
using Shared.Models.Items;
using Shared.Models.Raids;
using Tests.Calratec.Play;
using Tests.Shared;

namespace Tests.ObteRa;

/// <summary>
/// xUnit runs the classes of one collection one after another. These tests rely on that, since they
/// all read and change the static ServerGameState and the shared databases.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class RaidTests
{
    [Fact]
    public void ThePlayerDeclaresWarOnItsTownAndTheRaidApproachesArrivesWithItsRaidersAndIsBeatenOnceTheyAreKilled()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var client = new TestClient(server);
        // A fresh Id lets the use message name this exact item, and lets the inventory check below
        // find that no slot holds it any more.
        var declaration = new ItemInstanceModel("wardeclaration:rats") { Id = Guid.NewGuid() };
        var character = client.LogIn(declaration);
        Guid townId = Guid.Empty;
        // The quest handlers are set up before the world quest is created, so the raid's victory
        // at the end can be counted toward the quest.
        ServerDataSetup.SetupQuestHandlers();
        // Building the town and creating the quest both change server state, so they run through
        // OnServer; townId is written inside the block and read after it.
        TestServer.OnServer(() =>
        {
            townId = TownTests.Town().Town.Model.Id;
            QuestsServerManager.CreateActiveWorldQuest(QuestsDataBase.DataMap["mars:1"]);
        });

        client.Send("use-war-declaration", new UseWarDeclarationMessage { ItemInstanceId = declaration.Id });
        RaidInstanceModel raid = client.WaitForMessage<NewRaidMessage>("new-raid").RaidInstanceModel;
        Assert.Equal((townId, "raid:rats", true), (raid.TargetTownId, raid.RaidDataId, raid.StartedByWarDeclaration));
        // The declaration is used up: no slot's item carries its Id, and the null-conditional
        // skips empty slots.
        Assert.DoesNotContain(ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].InventorySlots, item => item?.Id == declaration.Id);
        var approaching = client.WaitForMessage<UpdateRaidMessage>("update-raid");
        Assert.Equal((RaidMessageIds.Approaching, (byte)RaidInstanceModel.RaidState.Approaching), (approaching.Message, approaching.RaidState));

        // Arrival is forced on the server instead of waited for, which moves the raid into its
        // attacking state.
        TestServer.OnServer(() => RaidsServerManager.Arrive(ServerGameState.Raids[raid.Id]));
        // The predicate skips any other update-raid message and waits for the one announcing
        // arrival.
        Assert.Equal((byte)RaidInstanceModel.RaidState.Attacking, client.WaitForMessage<UpdateRaidMessage>("update-raid", m => m.Message == RaidMessageIds.Arrived).RaidState);
        // The rats, big and giant, count as the data weighs them.
        var weights = RaidDataBase.GetRaidOrNull("raid:rats")!.EntityProgressWeights;
        var raiders = ServerGameState.Entities.Values.Where(entity => weights.ContainsKey(entity.BaseId)).ToArray();
        Assert.NotEmpty(raiders);
        // The required progress equals the sum of the raiders' weights. For example, four raiders
        // of weight 1 and one of weight 3 would need 7.
        Assert.Equal(raiders.Sum(raider => weights[raider.BaseId]), ServerGameState.Raids[raid.Id].RequiredProgress);
        foreach (var raider in raiders)
        {
            // The client reports each raider as killed, with no drops. Killing every raider brings
            // progress up to the required sum, so the raid should be beaten only after the last of
            // these messages.
            client.Send("droptable-entity-die-and-drop-goods", new EntityDieAndDropGoodsMessage
            {
                EntityId = raider.Id, DroppedGoods = new DroppedGoods { ItemAmounts = [] }, EntityRemoveInfo = new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed },
            });
        }

        Assert.Equal(RaidMessageIds.Beaten, client.WaitForMessage<RemoveRaidMessage>("remove-raid").Message);
        Assert.Empty(ServerGameState.Raids);
        // The war won is the victory the god of war's quest asks.
        TestServer.OnServer(() => { });
        Assert.Equal(1, ServerGameState.ActiveWorldQuests["mars:1"].ObjectivesState["1"]);
    }

    [Fact]
    public void ARaidsRaidersMakeForItsTown()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        (Guid Id, Vector2 Middle) raid = default;
        TestServer.OnServer(() =>
        {
            var town = TownTests.Town().Town;
            var instance = RaidsServerManager.TryStartRaid("raid:satyr", town.Model.Id, false)!;
            // Where the player at the town's core sees them: out of reach of its aggro.
            instance.StartPosition = town.Model.TileBounds.Center.ToVector2() * SharedGlobals.TileSize + new Vector2(320, 0);
            // StartPosition is set before Arrive so the arriving raiders are placed at that spot.
            RaidsServerManager.Arrive(instance);
            raid = (instance.Id, town.Model.TileBounds.Center.ToVector2() * SharedGlobals.TileSize);
        });

        // Each raider makes the raid's progress; the brutes and barbarians, with their server
        // controllers, make for the town.
        var raiders = ServerGameState.Entities.Values.Where(entity => entity.Parameters?.GetValueOrDefault("raid_id") == raid.Id.ToString()).ToArray();
        Assert.NotEmpty(raiders);
        var weights = RaidDataBase.GetRaidOrNull("raid:satyr")!.EntityProgressWeights;
        Assert.Equal(raiders.Sum(raider => weights[raider.BaseId]), ServerGameState.Raids[raid.Id].RequiredProgress);
        // Only brutes and barbarians are watched for movement; the other raider kinds are not held
        // to it.
        var ids = raiders.Where(raider => raider.BaseId == EntityIds.SatyrBrute || raider.BaseId == EntityIds.SatyrBarbarian).Select(raider => raider.Id).ToHashSet();
        // The wait ends on an entity-info batch that places one of them within 128 pixels of the
        // middle. They arrive 320 pixels east of it, so passing this mark means moving at least
        // 192 pixels toward the town.
        client.WaitForMessage<List<EntityInfoMessage2>>("ei", moving => moving.Any(info => ids.Contains(info.EntityId) && Vector2.Distance(new Vector2(info.Position.X, info.Position.Y), raid.Middle) < 128));
    }

    /// <summary>
    /// The raid's raiders are of its table's kinds, and each kind that is no rare pick of its table
    /// (a tenth of the weights or more) comes.
    /// </summary>
    [Theory]
    [InlineData("raid:potmen")]
    [InlineData("raid:grey_satyr")]
    [InlineData("raid:fallen:1")]
    public void ARaidBringsTheCreaturesOfItsSpawnTable(string raidId)
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        Guid id = default;
        TestServer.OnServer(() =>
        {
            var instance = RaidsServerManager.TryStartRaid(raidId, TownTests.Town().Town.Model.Id, false)!;
            RaidsServerManager.Arrive(instance);
            id = instance.Id;
        });

        var table = SpawnTableDataBase.GetSpawnTableOrNull(raidId)!;
        // Kinds yields a spawn's own base id plus, recursively, every kind its sub-tables can
        // bring. A spawn without sub-tables yields only its own id.
        IEnumerable<Guid> Kinds(SpawnModel spawn) => spawn.SubSpawnTables?.SelectMany(sub => sub.spawns).SelectMany(entry => Kinds(entry.spawn)).Prepend(spawn.EntityBaseId) ?? [spawn.EntityBaseId];
        // Raiders are matched by the raid_id parameter, so creatures of the same kinds from
        // elsewhere are not counted.
        var raiders = ServerGameState.Entities.Values.Where(entity => entity.Parameters?.GetValueOrDefault("raid_id") == id.ToString()).Select(entity => entity.BaseId).ToHashSet();
        // Subset checks that every raider kind appears among the table's kinds, sub-tables
        // included.
        Assert.Subset(table.Spawns.SelectMany(entry => Kinds(entry.spawn)).ToHashSet(), raiders);
        // Superset checks the other direction, but only for the likely picks: every top-level
        // entry weighing at least a tenth of the total must be among the raiders. With a total
        // weight of 40, entries of 4 or more must show up; sub-table kinds are not required.
        Assert.Superset(table.Spawns.Where(entry => entry.Probability >= table.TotalWeight / 10).Select(entry => entry.spawn.EntityBaseId).ToHashSet(), raiders);
    }

    [Fact]
    public void TheTerminalStartsBringsBeatsAndFailsARaidAndARaidThatLastsOutItsAttackFailsTheTown()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        Guid townId = Guid.Empty;
        TestServer.OnServer(() => townId = TownTests.Town().Town.Model.Id);

        // Two rounds run on one server: one ends the raid with the beat cheat and the other with
        // the fail cheat, and each expects its own ending in the remove-raid message.
        foreach (var (end, endMessage, message) in new (string, object, byte)[]
                 { ("cheat-beat-raid", new BeatRaidCheatMessage { TargetTownId = townId }, RaidMessageIds.Beaten), ("cheat-fail-raid", new FailRaidCheatMessage { TargetTownId = townId }, RaidMessageIds.Failed) })
        {
            // Clearing the received messages keeps this round's waits from matching the previous
            // round's messages.
            client.Received.Clear();
            client.Send("cheat-spawn-raid", new SpawnRaidCheatMessage { RaidDataId = "raid:potmen", TargetTownId = townId });
            Guid raidId = client.WaitForMessage<NewRaidMessage>("new-raid").RaidInstanceModel.Id;
            client.Send("cheat-arrive-raid", new ArriveRaidCheatMessage { TargetTownId = townId });
            Assert.Equal(raidId, client.WaitForMessage<UpdateRaidMessage>("update-raid", m => m.Message == RaidMessageIds.Arrived).RaidId);
            client.Send(end, endMessage);
            Assert.Equal(message, client.WaitForMessage<RemoveRaidMessage>("remove-raid").Message);
        }

        client.Received.Clear();
        TestServer.OnServer(() =>
        {
            var raid = RaidsServerManager.TryStartRaid("raid:rats", townId, false)!;
            RaidsServerManager.Arrive(raid);
            // Update advances the raid's timers by the amount given. One unit short of
            // AttackingTime the raid is still listed; the next unit reaches the limit and fails
            // it.
            RaidsServerManager.Update(RaidsServerManager.AttackingTime - 1);
            Assert.Contains(raid.Id, ServerGameState.Raids.Keys);
            RaidsServerManager.Update(1);
        });
        Assert.Equal(RaidMessageIds.Failed, client.WaitForMessage<RemoveRaidMessage>("remove-raid").Message);
    }
}
