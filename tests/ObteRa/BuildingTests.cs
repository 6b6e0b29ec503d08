/*
 * Tests server-side building rules. The client-server tests start a test server, log a client in
 * and create a material storage on the server thread. They then send requests and wait for the
 * messages the server pushes back. One test checks that buildings with an interior have transport
 * nodes in both maps. Another sets ServerGameState directly to test paying for an upgrade without
 * a server. The last test moves a bucket's resource in and out of a building's storage, then
 * removes the building.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.MessageModels.Worlds;
using ObteRa.Models;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using ObteRa.World;
using Shared;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Construction;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class BuildingTests
{
    /// <summary>
    /// A material storage made by its construction in a new town, on the server's thread (its worlds'
    /// collisions are set up beside the server's updates).
    /// </summary>
    internal static BuildingSimulationModel MaterialStorage()
    {
        // The town gets a new Id, and the helper registers it in ServerGameState.Towns so that
        // TryCreateBuilding can place the building in it.
        var town = new TownSimulationModel { Model = { Id = Guid.NewGuid() } };
        BuildingSimulationModel storage = null!;
        TestServer.OnServer(() =>
        {
            ServerGameState.Towns[town.Model.Id] = town;
            // The building is placed as a 3×3 tile rectangle at 4 tiles right of and 4 tiles below
            // the spawn tile, from construction material_storage:0; the test relies on this
            // succeeding.
            storage = BuildingsServerManager.TryCreateBuilding(ConstructionDataBase.GetConstructionOrMissing("material_storage:0"),
                new Rectangle(ServerGameState.SpawnTile + new Point(4, 4), new Point(3, 3)), town.Model.Id, null)!;
        });
        // storage is assigned inside the callback, so this result depends on OnServer having run
        // it before returning.
        return storage;
    }

    [Fact]
    public void ABuildingIsUpgradedByTheConstructionThatUpgradesItsKindItsMapsChangingAndNotAgain()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        BuildingSimulationModel storage = MaterialStorage();
        // The building pays for its own upgrade from its own storage, since ResourcesSourceId is
        // the building's own id.
        var request = new TryUpgradeBuildingRequest { BuildingId = storage.InstanceModel.Id, ConstructionId = "material_storage:1", ResourcesSourceId = storage.InstanceModel.Id };

        Assert.IsType<TryUpgradeBuildingResponse>(client.Get("try-upgrade-building", request));
        // After the response the server pushes the upgraded building, now of data id
        // building:material_storage:1, and a map change for its exterior world.
        Assert.Equal("building:material_storage:1", client.WaitForMessage<BuildingUpgradedMessage>("building-upgraded").BuildingInstance.BuildingDataId);
        var changed = client.WaitForMessage<ChangeWorldMapMessage>("change-world-map");
        Assert.Equal((storage.InstanceModel.ExteriorWorldId, "maps/building_exteriors/materialstorage_2"), (changed.WorldId, changed.NewMapName));
        Assert.Equal("maps/building_exteriors/materialstorage_2", storage.InstanceModel.ExteriorMapName);
        // The same request a second time gets the byte 1 back instead of a response object, so a
        // building already upgraded by this construction is not upgraded again.
        Assert.Equal((byte)1, client.Get("try-upgrade-building", request));
    }

    [Fact]
    public void ABuildingOfAConstructionThatHasAnInteriorHasADoorInItAndInItsExterior()
    {
        using var server = new TestServer();
        // Collects the building data of every building-type construction whose building has an
        // interior map.
        var buildings = ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Building)
            .Select(construction => BuildingDataBase.GetBuildingOrMissing(construction.SpawnedId)).Where(building => building.InteriorMap != null).ToList();

        Assert.Contains(buildings, building => building.BuildingTypeId == "carpenter");
        // Both the exterior and the interior map of each of these buildings must have at least one
        // transport node in its world data.
        Assert.All(buildings.SelectMany(building => new[] { building.ExteriorMap, building.InteriorMap }),
            map => Assert.NotEmpty(ServerWorldDataManager.GetWorldDataOrNull(map)!.Data.TransportNodes));
    }

    [Fact]
    public void AnUpgradeIsPaidFromTheTownsMaterialStoragesAndRefusedWithNothingSpentWhenTheyHoldTooLittle()
    {
        var resources = new InternalResourceStorageModel { Id = Guid.NewGuid(), ResourceAmounts = { ["resource:lumber"] = 2 } };
        // Whole ServerGameState dictionaries are replaced here, so the test holds only this
        // storage, this town and this building.
        ServerGameState.InternalResourceStorages = new() { [resources.Id] = resources };
        var town = new TownSimulationModel { Model = { Id = Guid.NewGuid() } };
        ServerGameState.Towns = new() { [town.Model.Id] = town };
        var storage = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), BuildingTypeId = "material_storage", TownId = town.Model.Id, ResourceStorageId = resources.Id } };
        ServerGameState.Buildings = new() { [storage.InstanceModel.Id] = storage };
        town.Model.BuildingIds.Add(storage.InstanceModel.Id);
        // The upgrade needs 3 lumber, while the storage holds only 2.
        var upgrade = new ConstructionModel { ConstructionMaterialsRequirement = { MaterialAmounts = { ["resource:lumber"] = 3 } } };

        // The spend fails, and the storage still holds 2, so a refused upgrade takes nothing.
        Assert.False(ConstructionsServerManager.TrySpendConstructionUpgrade(upgrade, storage.InstanceModel.Id));
        Assert.Equal(2, resources.GetResourceAmount("resource:lumber"));
        resources.ResourceAmounts["resource:lumber"] = 5;
        Assert.True(ConstructionsServerManager.TrySpendConstructionUpgrade(upgrade, storage.InstanceModel.Id));
        // With 5 lumber the spend succeeds and takes 3, leaving 2.
        Assert.Equal(2, resources.GetResourceAmount("resource:lumber"));
    }

    [Fact]
    public void APlayerListensToABuildingsStorageFillsItFromABucketAndABucketFromItAndRemovesTheBuilding()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        BuildingSimulationModel storage = MaterialStorage();
        Guid buildingId = storage.InstanceModel.Id, storageId = storage.InstanceModel.ResourceStorageId!.Value;
        // A bucket entity holding 1 water, placed in the outside world at the spawn tile's
        // position in world units (tile × TileSize).
        var bucket = new ServerEntityModel
        {
            Id = Guid.NewGuid(), BaseId = EntityIds.BucketEntityGuid, WorldId = ServerRunState.OutsideWorld!.Id, Position = new Vector3(ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize, 0),
            Parameters = new() { [BucketEntityHelperShared.TypeParameterName] = "Resource", [BucketEntityHelperShared.ResourceIdParameterKey] = "resource:water", [BucketEntityHelperShared.AmountParameterKey] = "1" },
        };
        ServerGameState.Entities[bucket.Id] = bucket;

        // Asking to get and listen to the building's storage returns that storage's id, and it
        // signs the client up for the update message that follows.
        var listened = Assert.IsType<GetInternalResourceStorageResponse>(client.Get("buildings-get-and-listen-internal-resource-storage",
            new GetInternalResourceStorageForBuildingMessage { BuildingId = buildingId, Type = IOStorageType.Storage }));
        Assert.Equal((buildingId, storageId), (listened.BuildingId, listened.Model.Id));
        // The first deposit is answered with a response whose AmountLeft is 1, followed by an
        // update listing 1 water.
        Assert.Equal(1, Assert.IsType<GetBucketDepositResourceStorageEndpointResponse>(client.Get("buildings-bucket-try-deposit",
            new GetBucketDepositResourceStorageEndpointRequest { BucketEntityId = bucket.Id, BuildingId = buildingId })).AmountLeft);
        Assert.Equal([("resource:water", 1)], client.WaitForMessage<UpdateInternalResourceStorageChangedMessage>("internal-resource-storage-update-one").ResourceAmountsUpdates);
        // A second deposit from the same bucket gets the byte 1 instead of a response.
        Assert.Equal((byte)1, client.Get("buildings-bucket-try-deposit", new GetBucketDepositResourceStorageEndpointRequest { BucketEntityId = bucket.Id, BuildingId = buildingId }));
        var fill = new GetBucketDepleteResourceStorageEndpointRequest { BucketEntityId = bucket.Id, BuildingId = buildingId, ResourceId = "resource:water", Amount = 1 };
        // Taking 1 water back into the bucket leaves 0 to move, and the bucket's parameters again
        // hold water with an amount of 1.
        Assert.Equal(0, Assert.IsType<GetBucketDepleteResourceStorageEndpointResponse>(client.Get("buildings-try-deplete-into-bucket", fill)).AmountLeft);
        Assert.True(bucket.TryGetBucketContentFromEntity(out string resourceId, out int amount));
        Assert.Equal(("resource:water", 1), (resourceId, amount));

        // A deposit the storage can't take puts the entity back where the player says.
        client.Send("buildings-deposit-resource-into-storage", new DepositEntityIntoStorageMessage { BuildingId = buildingId, EntityId = bucket.Id, OnErrorEntityPosition = new Vector3(8, 8, 0) });
        // The server answers with a position update that puts the entity at the
        // OnErrorEntityPosition sent in the request.
        Assert.Equal(new Vector3(8, 8, 0), client.WaitForMessage<UpdateEntityPositionMessage>("entity-position").Position);
        client.Send("buildings-remove-building", new RemoveBuildingMessage { BuildingId = buildingId });
        Assert.Equal(buildingId, client.WaitForMessage<BuildingRemovedMessage>("buildings-remove-building").RemovedBuildingId);
        // Removing the building also removes its internal resource storage from ServerGameState.
        Assert.DoesNotContain(storageId, ServerGameState.InternalResourceStorages.Keys);
    }
}
