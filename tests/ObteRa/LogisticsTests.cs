/*
 * Checks the logistics route between two buildings as one player sees it. Server state is seeded
 * directly: a source building with a four-slot output inventory holding three coal, and a
 * destination with a four-slot storage inventory. The client then creates a connection through
 * messages, and the test waits for the simulation to carry the coal across. Finally it removes the
 * connection and checks that neither building still lists it.
 */
using ObteRa;
using ObteRa.MessageModels.Logistics;
using ObteRa.ServerControllers;
using ObteRa.SimulationModels;
using Shared.Messages;
using Shared.Models.Buildings;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class LogisticsTests
{
    [Fact]
    public void APlayerConnectsTwoBuildingsTheSourcesOutputMovesAlongTheRepeatingRouteIntoTheDestinationsStorageAndTheRemovedConnectionLeavesBoth()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        var output = Guid.NewGuid();
        var storage = Guid.NewGuid();
        var (source, destination) = (Guid.NewGuid(), Guid.NewGuid());
        TestServer.OnServer(() =>
        {
            // Each tuple gives a building id, its inventory id and whether that inventory is the
            // output. So the source gets only an output inventory and the destination only a
            // storage one.
            foreach (var (building, inventory, isOutput) in new[] { (source, output, true), (destination, storage, false) })
            {
                SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage { NewId = inventory, InventorySize = 4 }, false);
                ServerGameState.Buildings[building] = new BuildingSimulationModel
                {
                    InstanceModel = { Id = building, OutputInventoryId = isOutput ? inventory : null, StorageInventoryId = isOutput ? null : inventory },
                };
            }

            SimpleInventorySController.TryAddItemAmount(ServerGameState.Inventories[output], "material:coal", 3, null, false, null, []);
        });

        client.Send("logistics-create-connection", new LogisticsCreateConnectionMessage
        {
            SourceId = source, DestinationId = destination, Config = new BuildingLogisticsConfig { AcceptsRepeatingItems = true },
        });

        var connection = client.WaitForMessage<LogisticsConnectionCreated>("logistics-connection-created").ConnectionModel;
        Assert.Equal((source, destination), (connection.SourceBuildingId, connection.DestinationBuildingId));
        // Items move on the server's own updates, not in answer to the message, so the count is
        // polled for up to 5000 ms rather than read once.
        Assert.True(SpinWait.SpinUntil(() => ServerGameState.Inventories[storage].GetItemCount("material:coal") == 3, 5000));
        Assert.Equal(0, ServerGameState.Inventories[output].GetItemCount("material:coal"));

        client.Send("logistics-remove-connection", new LogisticsRemoveConnection { ConnectionId = connection.Id });
        Assert.Equal(connection.Id, client.WaitForMessage<LogisticsConnectionRemoved>("logistics-connection-removed").Id);
        // Removing the connection must clear its id from both ends: the source's outputs and the
        // destination's inputs.
        Assert.Empty(ServerGameState.Buildings[source].InstanceModel.OutputConnectionIds.Concat(ServerGameState.Buildings[destination].InstanceModel.InputConnectionIds));
    }
}
