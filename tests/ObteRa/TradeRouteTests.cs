/*
 * Tests trade routes end to end: creating one, listing it for a town, running its stages, and
 * moving resources and items along logistics connections. The helpers register trading posts and
 * carriers in the static ServerGameState, and the manager looks them up there by id. The first two
 * tests go through a TestServer and a logged-in TestClient, and they change server state only
 * inside TestServer.OnServer. The third test calls the stage methods directly, in the order
 * Do_Initialize, the loading stage, travel, then unloading, and it moves the route's Timer by
 * hand.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.Models;
using ObteRa.Models.Citizen;
using ObteRa.Models.Logistics;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using Shared;
using Shared.Messages;
using Shared.Models.Buildings;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.TradeRoutes;
using Shared.Text;
using Tests.Shared;

namespace Tests.ObteRa;

/// <summary>
/// Putting these tests in the shared-data collection keeps xUnit from running them in parallel with
/// other tests in that collection, which also touch the static game state.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class TradeRouteTests
{
    private static BuildingSimulationModel TradingPost()
    {
        // Each post gets its own fresh town id and is stored under its building id, so routes and
        // town queries can find it.
        var post = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), BuildingTypeId = "trading_post", TownId = Guid.NewGuid() } };
        ServerGameState.Buildings[post.InstanceModel.Id] = post;
        return post;
    }

    private static CitizenModel Carrier(Guid homeId)
    {
        // The carrier is registered in ServerGameState.Citizens, because routes refer to their
        // carrier by CitizenId.
        var carrier = new CitizenModel(new CitizenArgs { CitizenBaseId = "citizen", Name = new StringId("Ann"), CitizenPersonality = "", CitizenBackground = "" })
        {
            Id = Guid.NewGuid(), CurrentJob = "job:carrier", HomeBuildingId = homeId,
        };
        ServerGameState.Citizens[carrier.Id] = carrier;
        return carrier;
    }

    /// <summary>
    /// Builds a non-repeating route that sends only the given resource ratio and receives nothing,
    /// with SingleRouteUnitAmount 2. In the loading test this means two units per trip, so with 2
    /// lumber per unit a full trip takes 4.
    /// </summary>
    private static TradeRouteArgs Args(BuildingSimulationModel home, BuildingSimulationModel destination, CitizenModel carrier, ResourceAmount[] send) => new()
    {
        NewId = Guid.NewGuid(), HomeTradingPostId = home.InstanceModel.Id, DestinationTradingPostId = destination.InstanceModel.Id,
        SendItemRatio = [], ReceiveItemRatio = [], SendResourceRatio = send, ReceiveResourceRatio = [],
        CitizenId = carrier.Id, IsRepeating = false, SingleRouteUnitAmount = 2,
    };

    [Fact]
    public void ACreatedTradeRouteIsKeptItsCarrierTakenAndTheListeningPlayersSentIt()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var character = TestClient.NewCharacter("Ann");
        // Logging in registers the player in PlayerServerService.JoinedPlayers, and the listener
        // setup below takes its peer from there.
        Assert.IsType<LoginResponseMessage>(client.Get("user-login", new LoginModelMessage
        {
            Name = "Ann",
            CharacterInfo = new PlayerLoginModel { Character = character, Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize] },
        }));
        // On the server's thread, which runs the routes' stages between its updates.
        (TradeRouteResult Result, bool Kept, CitizenStatus Carrier, TradeRouteResult Again) created = default;
        // OnServer runs the lambda on the server's thread, and the tuple carries the results back
        // out for the asserts.
        TestServer.OnServer(() =>
        {
            // Registers the single joined player's peer as a trade-route listener under a fresh
            // key. That is why the creation broadcast reaches the client awaited at the end of the
            // test.
            ServerRunState.TradeRoutesPlayerListeners = new() { [Guid.NewGuid()] = [PlayerServerService.JoinedPlayers.Values.Single().Peer] };
            var home = TradingPost();
            var carrier = Carrier(home.InstanceModel.Id);
            var args = Args(home, TradingPost(), carrier, []);
            // TryCreateNewTradeRoute returns the result code together with the route, and on
            // success it stores the route under args.NewId.
            var (result, route) = TradeRoutesServerManager.TryCreateNewTradeRoute(args);
            // A carrier on a route is given to no other.
            created = (result, ServerGameState.TradeRoutes[args.NewId] == route, carrier.Status, TradeRoutesServerManager.TryCreateNewTradeRoute(args with { NewId = Guid.NewGuid() }).Item1);
        });

        // Expected values: the first creation succeeds, the route is stored, and the carrier is
        // OnTradeRoute. The second call reuses the same carrier under a new id and gets
        // CitizenError.
        Assert.Equal((TradeRouteResult.Success, true, CitizenStatus.OnTradeRoute, TradeRouteResult.CitizenError), created);
        client.WaitForMessage<NewTradeRouteCreatedAndListenerAdded>("trade-routes-server-new");
    }

    [Fact]
    public void APlayerSetsATradeRouteUpSeesItAmongItsTownsAndItsCarrierRunsItsStagesThereAndBackUntilItIsRemoved()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        TradeRouteArgs args = default;
        TestServer.OnServer(() =>
        {
            var (home, destination) = (TradingPost(), TradingPost());
            // Moves the destination three tiles along x, so the route has a distance to travel.
            destination.InstanceModel.TileBounds = new Rectangle(3, 0, 1, 1);
            args = Args(home, destination, Carrier(home.InstanceModel.Id), []);
        });

        // With IsNewTradeRoute set, this request creates the route from the args and returns its
        // model, whose id must equal args.NewId.
        var set = Assert.IsType<GetSetTradeRouteArgsResponse>(client.Get("trade-routes-get-set-trade-route-args", new GetSetTradeRouteArgsRequest { Args = args, IsNewTradeRoute = true }));
        Assert.Equal((TradeRouteResult.Success, args.NewId), (set.Result, set.Model!.TradeRouteInstance.Id));
        var town = ServerGameState.Buildings[args.HomeTradingPostId].InstanceModel.TownId!.Value;
        // Asking for the home post's town both lists the new route and makes the client a
        // listener, so the later update and removal messages reach it.
        var listed = Assert.IsType<GetAndListenOnTradeRoutesForTownResponse>(client.Get("trade-routes-get-trade-routes-for-town", new GetAndListenOnTradeRoutesForTownRequest { TownId = town }));
        Assert.Equal(args.NewId, listed.TradeRoutes.Single().TradeRouteInstance.Id);

        // The route is not repeating, so after one round trip it is removed. By then the client
        // has seen a TravellingToHome update, and the carrier's status has gone back to Default.
        Assert.Equal(args.NewId, client.WaitForMessage<TradeRouteRemovedMessage>("trade-routes-removed").TradeRouteId);
        Assert.Contains(client.Received, received => received.Message is UpdateTradeRouteMessage { Status: TradeRouteStatus.TravellingToHome });
        Assert.Equal(CitizenStatus.Default, ServerGameState.Citizens[args.CitizenId].Status);
    }

    [Fact]
    public void ARouteLoadsWholeUnitsOfResourcesAndItemsAtHomeThroughARequestingConnectionAndUnloadsThemThroughARepeatingOne()
    {
        var home = TradingPost();
        var destination = TradingPost();
        var source = new InternalResourceStorageModel { Id = Guid.NewGuid(), ResourceAmounts = { ["resource:lumber"] = 3 } };
        var target = new InternalResourceStorageModel { Id = Guid.NewGuid(), ResourceAmounts = { ["resource:lumber"] = 0 } };
        // Adds the connection to the global map and to the output list of its source building and
        // the input list of its target building. The route's loading and unloading find storage
        // buildings through these lists.
        void Connect(BuildingSimulationModel from, BuildingSimulationModel to, BuildingLogisticsConfig config)
        {
            var connection = new LogisticsConnectionModel { Id = Guid.NewGuid(), SourceBuildingId = from.InstanceModel.Id, DestinationBuildingId = to.InstanceModel.Id, Config = config };
            ServerGameState.LogisticsConnections[connection.Id] = connection;
            from.InstanceModel.OutputConnectionIds.Add(connection.Id);
            to.InstanceModel.InputConnectionIds.Add(connection.Id);
        }
        var (sourceItems, targetItems) = (Guid.NewGuid(), Guid.NewGuid());
        // The source building feeds the home post through a requesting connection. The destination
        // post feeds the target building through a repeating one.
        foreach (var (storage, items, requesting) in new[] { (source, sourceItems, true), (target, targetItems, false) })
        {
            ServerGameState.InternalResourceStorages[storage.Id] = storage;
            SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage { NewId = items, InventorySize = 4 }, false);
            var building = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), ResourceStorageId = storage.Id, StorageInventoryId = items } };
            ServerGameState.Buildings[building.InstanceModel.Id] = building;
            if (requesting)
            {
                Connect(building, home, new BuildingLogisticsConfig { AcceptsRequestingResources = true, AcceptsRequestingItems = true });
            }
            else
            {
                Connect(destination, building, new BuildingLogisticsConfig { AcceptsRepeatingResources = true, AcceptsRepeatingItems = true });
            }
        }
        // Four bread is enough for two units of 1 bread each, leaving 2 behind.
        SimpleInventorySController.TryAddItemAmount(ServerGameState.Inventories[sourceItems], "food:bread", 4, null, false, null, []);
        // Each unit is 2 lumber plus 1 bread.
        var args = Args(home, destination, Carrier(home.InstanceModel.Id), [new ResourceAmount("resource:lumber", 2)]) with { SendItemRatio = [new ItemAmount("food:bread", 1)] };
        var route = TradeRoutesServerManager.TryCreateNewTradeRoute(args).Item2!;
        // Do_Initialize must run before the stage methods are called.
        TradeRoutesServerManager.Do_Initialize(route);

        // With 3 lumber, the first call loads one unit (3 → 1). The second call finds only 1
        // lumber, so FulfilledUnits stays 1 and the status does not change.
        TradeRoutesServerManager.Do_WaitingToLoadAtHome(route);
        TradeRoutesServerManager.Do_WaitingToLoadAtHome(route);
        // The second unit waits for a whole 2: the 1 left stays.
        Assert.Equal((1, 1, TradeRouteStatus.WaitingToLoadAtHome), (route.FulfilledUnits, source.GetResourceAmount("resource:lumber"), route.Status));
        // Topping the source up to 2 lumber lets the second unit load. The trip is then full, so
        // the route starts travelling to the destination.
        source.ResourceAmounts["resource:lumber"] = 2;
        TradeRoutesServerManager.Do_WaitingToLoadAtHome(route);
        Assert.Equal((0, 2, TradeRouteStatus.TravellingToDestination), (source.GetResourceAmount("resource:lumber"), ServerGameState.Inventories[sourceItems].GetItemCount("food:bread"), route.Status));

        // Setting Timer past CalculatedRouteTime makes the travel stage finish in one call.
        route.Timer = route.CalculatedRouteTime + 1;
        TradeRoutesServerManager.Do_TravellingToDestination(route);
        // One unit is unloaded here, so the target gets 2 lumber and 1 bread. The second unit's 2
        // lumber stays in the route's own resource storage.
        TradeRoutesServerManager.Do_WaitingToUnloadAtDestination(route);
        // A unit at a time: 2 lumber and 1 bread.
        Assert.Equal((2, 1, 2, TradeRouteStatus.WaitingToLoadAtDestination), (target.GetResourceAmount("resource:lumber"), ServerGameState.Inventories[targetItems].GetItemCount("food:bread"),
            ServerGameState.InternalResourceStorages[route.AssociatedResourceStorageId!.Value].GetResourceAmount("resource:lumber"), route.Status));
    }
}
